/*
 * Adds a TestHello extension to VtLoginLog that returns "Hello from " followed by the object's
 * ToString_PrimaryKey text, the same pattern the other record classes use.
 */
using System;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Objects
{
	//================================================================================
	//==== Extension Method Definitions
	//================================================================================
	public static class VtLoginLog_Extensions
	{
		public static String TestHello(this VtLoginLog obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}
}
