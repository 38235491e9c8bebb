/*
 * Decides which mode-switch rule set, ec2002 or ec2011, applies to a vehicle by finding when its
 * tachograph was activated. GetAlgoritm first returns any result already held in RdState for the
 * vehicle. Otherwise it tries an installation calibration time, then a date derived from the
 * vehicle code, classifies the date found against RegulationChange2011, and stores the result in
 * RdState. A ModeAlgorithm carries the chosen rule set, the activation time and where that time
 * came from.
 */
using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class ModeAlgorithm
    {
        public EModeAlgorithm Algorithm { get; set; }  // Not guaranteed to be accurate.
        public DateTime ActivationT { get; private set; }
        public EModeAlgorithmSource ActivationSource { get; private set; }

        public ModeAlgorithm(EModeAlgorithm regulation, DateTime activationT, EModeAlgorithmSource activationSource)
        {
            Algorithm = regulation;
            ActivationT = activationT;
            ActivationSource = activationSource;

            // On VS2022 desktop, I often forget to change a PC's date to the current one.
            // Detected DateTimes in the future would be absurd.
            if (ActivationT > System.DateTime.Now)
            {
                ActivationT = DateTime.Now;
            }
        }

        public override string ToString()
        {
            return $"[ModeAlgorithm " +
                $"Algo='{Algorithm}' " +
                $"ActT='{ActivationT.MyDate()}' " +
                $"Source='{ActivationSource}' " +
                $"]";
        }
    }

    public static class ModeAlgorithmFactory
    {
        public readonly static DateTime RegulationChange2011 = new DateTime(2011, 11, 1);  // 1 Nov 2011

        /// <summary>
        /// A null vehicle, or one with neither a calibration time nor a seven-character code, gets
        /// ec2011 with source unknown. Those defaults are returned without being stored in RdState,
        /// so the lookups run again on the next call. A cached result is returned as it is, without
        /// being reclassified.
        /// </summary>
        public static ModeAlgorithm GetAlgoritm(ISql sqlMain, TgVehicle veh)
        {
            if (veh == null)
            {
                return new ModeAlgorithm(EModeAlgorithm.ec2011, RegulationChange2011, EModeAlgorithmSource.unknown);
            }

            ModeAlgorithm retAlgo = null;

            retAlgo = RdState.GetModeSwitchAlgorithm(veh);
            if (retAlgo != null)
            {
                return retAlgo;
            }

            if (retAlgo == null)
            {
                retAlgo = GetActivationDateFromCalibration(sqlMain, veh);
            }

            if (retAlgo == null)
            {
                retAlgo = GetDateFromReg(veh.VehCode);
            }

            if (retAlgo == null)
            {
                // neither reg 2007XX nor calibration found, assume this one is bang up to date with 2011 regs.
                return new ModeAlgorithm(EModeAlgorithm.ec2011, RegulationChange2011, EModeAlgorithmSource.unknown);
            }

            // An activation time equal to RegulationChange2011 selects ec2011; one a day earlier
            // selects ec2002.
            if (retAlgo.ActivationT >= RegulationChange2011)
            {
                retAlgo.Algorithm = EModeAlgorithm.ec2011;
            }
            else
            {
                retAlgo.Algorithm = EModeAlgorithm.ec2002;
            }

            RdState.SetModeSwitchAlgorithm(veh, retAlgo);

            return retAlgo;
        }

        /// <summary>
        /// Reads a date from a seven-character vehicle code, where characters 2 and 3 are year
        /// digits. If the first of these is 5 or more, 5 is subtracted and the month is 9;
        /// otherwise the month is 3. For example, "AB12CDE" gives year 2012 month 3, and "AB62CDE"
        /// gives year 2012 month 9. Any other length returns null.
        /// </summary>
        private static ModeAlgorithm GetDateFromReg(string vehCode)
        {
            if (vehCode.Length != 7)
            {
                return null;
            }
            // Subtracting 48, the character code of '0', turns a digit character into its numeric
            // value.
            int dIx2 = vehCode[2] - 48;
            int dIx3 = vehCode[3] - 48;
            int month = 3;
            if (dIx2 >= 5)
            {
                month = 9;
                dIx2 -= 5;
            }
            int year = (dIx2 * 10) + dIx3 + 2000;

            return new ModeAlgorithm(
                EModeAlgorithm.unknown,
                new DateTime(year, month, 1),
                EModeAlgorithmSource.reg_no);
        }

        /// <summary>
        /// Returns a ModeAlgorithm built from the first row read that has a non-null odom_new_time
        /// among FirstInstallation and Installation calibrations, or null if there is none. Its
        /// Algorithm stays unknown until GetAlgoritm classifies it.
        /// </summary>
        private static ModeAlgorithm GetActivationDateFromCalibration(ISql sqlMain, TgVehicle veh)
        {
            ModeAlgorithm retAlgo = null;

            string sql =
            $"SELECT odom_new_time " +
            $"FROM tg_vu_calibration " +
            $"WHERE comp_code = {sqlMain.Esc(veh.CompCode)} AND veh_code = {sqlMain.Esc(veh.VehCode)} " +
            $"AND calibration_purpose IN ('FirstInstallation','Installation')";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(sql))
            {
                while (rdr.Read())
                {
                    DateTime? d = rdr.GetDateTimeN(0);
                    if (d != null)
                    {
                        return new ModeAlgorithm(EModeAlgorithm.unknown, (DateTime)d, EModeAlgorithmSource.calibration);
                    }
                }
            }

            return retAlgo;
        }
    }
}
