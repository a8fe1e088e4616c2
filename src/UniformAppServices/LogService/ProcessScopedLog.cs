using System;
using log4net;

namespace GALRENO.UniformAppServices.LogService
{
	/// <summary>
	/// The process's log: hands each message to a log4net logger named after this class. The
	/// application configures log4net.
	/// </summary>
	public class ProcessScopedLog
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(ProcessScopedLog));

		private ProcessScopedLog(){}

		public static bool IsDebugEnabled
		{
			get { return m_log.IsDebugEnabled; }
		}

		public static bool IsErrorEnabled
		{
			get { return m_log.IsErrorEnabled; }
		}

		public static void Debug(string strMessage)
		{
			m_log.Debug(strMessage);
		}

		public static void Debug(string strMessage, Exception ex)
		{
			m_log.Debug(strMessage, ex);
		}

		public static void Warn(string strMessage)
		{
			m_log.Warn(strMessage);
		}

		public static void Error(string strMessage)
		{
			m_log.Error(strMessage);
		}
	}
}
