/*
 * Employment map text for one MemCode over the DtFrom to DtTo range.
 */
using System;

namespace TMClientWPF.Models
{
    public class TEmploymentMap
    {
        public DateTime DtFrom { get; set; }
        public DateTime DtTo { get; set; }
        public string? Map { get; set; }
        public int MemCode { get; set; }
    }
}
