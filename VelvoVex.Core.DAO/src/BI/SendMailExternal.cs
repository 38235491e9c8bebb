/*
 * Sends a plain-text email in the background as soon as an instance is constructed. The
 * constructor resolves the recipients. Under a shared lock it then checks the global enable switch
 * and an optional in-memory duplicate filter, and starts a new thread that builds the message and
 * sends it over SMTP. Failures on that thread only go to LogDelegate, so callers never see them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.Mail;
using System.Text;
using System.Threading;

namespace VelvoVex.Core.DAO.BI
{
	internal class SendMailExternal
	{
		public static string Sender = @"system@mailer.example";
		public static string Recipients = @"alerts@mailer.example";
		public static string SmtpServer = "smtp.mailer.example";
		public static bool SendEmail = true;
		public static bool IgnoreDuplicates = false;
		public static TimeSpan ResendDuplicateDelay = TimeSpan.FromHours(1);

		static Dictionary<int, DateTime> _htDups = new Dictionary<int, DateTime>();
		static object oLock = new object();
		private static int EmailNo = 0;
		private static object _lock = new object();

		/// <summary>
		/// Joins the entries into one comma-separated string that replaces the default list. An
		/// empty array leaves the list empty, so later sends without explicit recipients log an
		/// error and stop.
		/// </summary>
		public static void SetRecipientsFromCollection(string[] recips)
		{
			Recipients = "";
			foreach (string c in recips)
			{
				if (Recipients != "")
				{
					Recipients += ",";
				}
				Recipients += c;
			}
		}

		public static void SetRecipientsFromCollection(StringCollection recips)
		{
			Recipients = "";
			foreach (string c in recips)
			{
				if (Recipients != "")
				{
					Recipients += ",";
				}
				Recipients += c;
			}
		}
		public SendMailExternal(StringBuilder body, string subject = null, string[] recipients = null)
		{
			DoSend(body.ToString(), subject, recipients);
		}

		public SendMailExternal(string body, string subject = null, string[] recipients = null)
		{
			DoSend(body, subject, recipients);
		}

		private void DoSend(string body, string subject, string[] recipients)
		{
			_body = body;
			_subject = subject;
			// A non-empty per-call list overrides the static default for this message only.
			if (recipients != null && recipients.Length > 0)
			{
				_recipients = "";
				foreach (string c in recipients)
				{
					if (_recipients.Length > 0)
					{
						_recipients += ",";
					}
					_recipients += c;
				}
			}
			else
			{
				_recipients = Recipients;
			}

			if (string.IsNullOrEmpty(_recipients))
			{
				log("Error, No recipeient.");
				return;
			}

			StartThread();
		}

		private void StartThread()
		{
			lock (oLock)
			{
				if (!SendEmail)
				{
					log("SendMail dissabled, SendMail.SendEMail=False.");
					return;
				}

				if (!CheckDuplication())
				{
					log("SendMail diplication, mail ignored.");
					return;
				}

				Thread thread = new Thread(ThreadEntry);
				thread.Start();
			}
		}

		private bool CheckDuplication()
		{
			if (!IgnoreDuplicates)
			{
				return true;
			}

			// Duplicates are keyed by the hash of the body alone, so subject and recipients play
			// no part. With the one-hour default, a body repeated 30 minutes after it was sent is
			// dropped. Repeated 61 minutes later, it goes out and restarts the window. Entries are
			// never removed.
			int hash = _body.GetHashCode();
			if (!_htDups.ContainsKey(hash))
			{
				_htDups.Add(hash, DateTime.Now);
				return true;
			}
			else
			{
				DateTime t = _htDups[hash];
				if ((DateTime.Now - t) < ResendDuplicateDelay)
				{
					return false;
				}
				else
				{
					_htDups[hash] = DateTime.Now;
				}
			}
			return true;
		}

		private void ThreadEntry()
		{
			try
			{
				int no = GetNextEmailNo();

				log("Sending email, no='{0}'", no);

				MailMessage msg = new MailMessage();
				msg.From = new MailAddress(Sender);

				// Each comma-separated entry becomes one address. An entry that MailAddress
				// rejects, such as the empty one left by a trailing comma, throws, and the whole
				// message is then only logged.
				string[] sp = _recipients.Split(',');

				foreach (string recip in sp)
				{
					msg.To.Add(new MailAddress(recip));
				}

				msg.Subject = _subject;
				if (!string.IsNullOrEmpty(_subjectSuffix))
				{
					msg.Subject += " " + _subjectSuffix;
				}
				msg.Body = _body;
				msg.BodyEncoding = Encoding.UTF8;

				SmtpClient mc = new SmtpClient(SmtpServer);
				mc.Send(msg);
				log("Mail accepted for delivery.");
			}
			catch (Exception ex)
			{
				log("{0}", ex);
			}
		}

		private static int GetNextEmailNo()
		{
			lock (_lock)
			{
				EmailNo++;
				return EmailNo;
			}
		}

		private string _body;
		private string _subjectSuffix;
		private string _recipients;
		private string _subject;

		public static Log.LogDelegate LogDelegate = null;
		// Logging
		private void log(string format, params object[] args)
		{
			format = "SENDMAILEXTERNAL: " + format;
			if (LogDelegate != null)
			{
				LogDelegate(format, args);
			}
		}
	}
}
