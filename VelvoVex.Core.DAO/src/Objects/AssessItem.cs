/*
 * Holds one assessed item: an id, an AssessItemCodes code, a decimal value and an illegal flag.
 * ToString prints all four fields. No database access is defined here.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public class AssessItem
    {
        public int ItemID { get; set; }
        public AssessItemCodes Code { get; set; }
        public decimal Value { get; set; }
        public bool Illegal { get; set; }


        public override string ToString()
        {
            return string.Format(@"[AssessItem ItemId='{0}' Code='{1}' Value='{2}' Illegal='{3}']", this.ItemID, this.Code, this.Value, this.Illegal);
        }

        //default constructor
        public AssessItem()
        { }
    }
}
