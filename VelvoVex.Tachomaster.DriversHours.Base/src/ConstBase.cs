/*
 * Pairs a name with an integer value in two public fields, both set by the constructor.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base
{
    public class ConstBase
    {
        public string name;
        public int iValue;

        public ConstBase(string name, int iValue)
        {
            this.name = name;
            this.iValue = iValue;
        }
    }
}
