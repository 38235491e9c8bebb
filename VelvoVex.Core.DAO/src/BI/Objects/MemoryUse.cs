/*
 * Reports this process's virtual and resident memory by reading the first two fields of the Linux
 * /proc/<pid>/statm file, which count pages, and converting them to bytes. The process id is
 * looked up once and kept in a static field. The two readers differ only in what they do on
 * failure.
 */
using VelvoVex.Foundation.BaseException;
using System;
using System.Diagnostics;
using System.IO;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class MemoryUse
	{
		private static int _pid;

		public long TotalBytes { get; private set; }

		public long ResidentBytes { get; private set; }

		public int ProcessID { get; private set; }

		public DateTime TReadUtc { get; private set; }

		private MemoryUse(long total, long resident, int processId, DateTime tReadUtc)
		{
			TotalBytes = total;
			ResidentBytes = resident;
			ProcessID = processId;
			TReadUtc = tReadUtc;
		}

		public MemoryUse Clone()
		{
			return new MemoryUse(TotalBytes, ResidentBytes, ProcessID, TReadUtc);
		}

		public override string ToString()
		{
			// Integer division truncates to whole MiB, so 1,572,864 bytes shows as 1.
			return string.Format("[MemoryUse Pid='{0}' TotalMiB='{1}' ResidentMiB='{2}' TReadUTC='{3}']", ProcessID, (TotalBytes / 1024 / 1024), (ResidentBytes / 1024 / 1024), TReadUtc.MyDt());
		}

		[Obsolete]
		public static MemoryUse GetMemoryUse()
		{
			// Zero means the id has not been read yet.
			if (_pid == 0)
			{
				_pid = Process.GetCurrentProcess().Id;
			}

			long byteTotal = 0;
			long byteResident = 0;

			try
			{
				string text;
				using (StreamReader streamReader = new StreamReader("/proc/" + _pid + "/statm"))
				{
					text = streamReader.ReadLine();
				}
				string[] array = text.Split(' ');
				// Pages are taken as 4096 bytes, and any read or parse failure leaves both values
				// at zero.
				byteTotal = Convert.ToInt64(array[0]) * 4096L;
				byteResident = Convert.ToInt64(array[1]) * 4096L;
			}
			catch
			{
			}
			return new MemoryUse(byteTotal, byteResident, _pid, DateTime.UtcNow);
		}

		public static MemoryUse GetMemoryUse_Proc()
		{
			if (_pid == 0)
			{
				_pid = Process.GetCurrentProcess().Id;
			}

			long byteTotal = 0;
			long byteResident = 0;

			try
			{
				string text;
				using (StreamReader streamReader = new StreamReader("/proc/" + _pid + "/statm"))
				{
					text = streamReader.ReadLine();
				}
				string[] array = text.Split(' ');
				byteTotal = Convert.ToInt64(array[0]) * 4096L;
				byteResident = Convert.ToInt64(array[1]) * 4096L;
			}
			catch (Exception ex)
			{
				// In this reader a failure is recorded and no object is returned.
				RTException.AddException(ex);
				return null;
			}
			return new MemoryUse(byteTotal, byteResident, _pid, DateTime.UtcNow);
		}
	}
}
