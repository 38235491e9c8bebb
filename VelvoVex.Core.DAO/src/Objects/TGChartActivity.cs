/*
 * Holds one chart activity entry as public fields that XML serialization writes, except the two
 * registration fields marked XmlIgnore.
 */
namespace VelvoVex.Core.DAO.Objects;
using System;
using System.Xml.Serialization;

public class TGChartActivity
{
  public EChartActivity activity;
  public DateTime t;
  public byte crew;
  public string vehicleCode;
  public string place;
  public uint odometer;
  public bool manual;

  [XmlIgnore]
  public string reg_no;
  [XmlIgnore]
  public byte reg_nation;

  public TGChartActivity()
  {
  }
  public TGChartActivity(EChartActivity activity, DateTime t, byte crew)
  {
    this.activity = activity;
    this.t = t;
    this.crew = crew;
  }

  /// <summary>
  /// Joins only time, activity and crew with commas, so two entries that differ only in vehicle,
  /// place or odometer print the same.
  /// </summary>
  public override string ToString()
  {
    return  t.ToString() + "," + activity.ToString() + "," + crew.ToString();
  }

}
