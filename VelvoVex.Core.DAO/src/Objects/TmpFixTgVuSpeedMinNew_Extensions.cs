/*
 * Adds a TestHello extension method to TmpFixTgVuSpeedMinNew that returns "Hello from " followed
 * by the object's ToString_PrimaryKey text.
 */
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	public static class TmpFixTgVuSpeedMinNew_Extensions
	{
		public static string TestHello(this TmpFixTgVuSpeedMinNew obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}
}
