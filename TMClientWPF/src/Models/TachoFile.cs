/*
 * Wraps one DirectoryListItem as a VUDeviceBaseFile. The constructor picks the file type from the
 * item's Type, sets the display name through TachographUtilities and, for vehicle units, sets
 * content flags from the item's TREPs bytes, then copies the download date. The overrides read
 * identification, last activity and archive state from the stored item.
 */
using System;
using System.Linq;
using TMClientWPF.Helpers;
using Tachosys.digiDevice;
using Tachosys.digiDevice.Files;
using TMClientWPF.Models.VU;

namespace TMClientWPF.Models
{
    // store file metadata, extracted from the infobox
    public class TachoFile : VUDeviceBaseFile
    {
        public ushort FileId { get; set; }
        public string? Name { get; set; }
        public int Blocks { get; set; }
        public int DaysOfActivity { get; set; }
        public int Length { get; set; }
        public Status Status { get; set; }
        public string? Type { get; set; }

        private readonly DirectoryListItem directoryItem;

        public TachoFile(DirectoryListItem directoryItem)
        {
            this.directoryItem = directoryItem;

            switch (this.directoryItem.Type)
            {
                // Driver cards get CleanName and the drivercard flag; vehicle units get
                // VehicleRegNoFilter and their content flags.
                case Types.DriverCard:
                    this.friendlyName = TachographUtilities.CleanName(directoryItem.Name);
                    this.fileType = VUDeviceFileType.DriverCard;
                    this.drivercard = true;
                    break;
                case Types.VehicleUnit:
                    this.friendlyName = TachographUtilities.VehicleRegNoFilter(directoryItem.Name);
                    this.fileType = VUDeviceFileType.VehicleUnit;
                    this.parseVUContents();
                    break;
                // Unknown types leave friendlyName unassigned here and set no content flags.
                default:
                    this.fileType = VUDeviceFileType.Unknown;
                    break;
            }

            this.DownloadDate = (DateTime)directoryItem.DownloadDate;
        }

        /// <summary>
        /// Empty string when the item has no identification.
        /// </summary>
        public override string CardVINNumber =>
            directoryItem.Identification ?? string.Empty;

        public override DateTime LastActivity =>
            (DateTime)directoryItem.DownloadDate;

        public override bool Archived
        {
            // Both Archived and Overwritten count as archived; any other status does not.
            get
            {
                if (this.directoryItem.Status == Status.Archived)
                    return true;
                else if (this.directoryItem.Status == Status.Overwritten)
                    return true;
                return false;
            }
        }


        internal void parseVUContents()
        {
            // Fewer than five TREPs bytes sets no flags, which also keeps the index reads below in
            // range.
            if (this.directoryItem.TREPs.Length < 5)
                return;

            // Byte 1 is never read and bytes 2 to 4 each accept two values. Example: {0x01, 0x00,
            // 0x23, 0x00, 0x05} sets overview, eventsFaults and technical but not speed. Flags are
            // only ever set to true here.
            if (this.directoryItem.TREPs[0] == 0x01)
                this.overview = true;
            if (this.directoryItem.TREPs[2] == 0x03 || this.directoryItem.TREPs[2] == 0x23)
                this.eventsFaults = true;
            if (this.directoryItem.TREPs[3] == 0x04 || this.directoryItem.TREPs[3] == 0x24)
                this.speed = true;
            if (this.directoryItem.TREPs[4] == 0x05 || this.directoryItem.TREPs[4] == 0x25)
                this.technical = true;

        }



    };

}
