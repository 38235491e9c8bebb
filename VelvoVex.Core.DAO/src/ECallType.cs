/*
 * Call modes with explicit values 0 to 4; default is TachosysMode.
 */
namespace VelvoVex.Core.DAO
{
  public enum ECallType
  {
    TachosysMode = 0,
    TachosysRepeat = 1,
    FalconMode = 2,
    FalconDds = 3,
    TachosysDds = 4,
  }
}
