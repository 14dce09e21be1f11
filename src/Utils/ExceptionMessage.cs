using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Teltavan
{
	public class ExceptionMessage
	{
		public string			AllInfo;
		public string			MsgOnly;

		public ExceptionMessage()
		{
		}
		
		public ExceptionMessage(Exception ExOuter)
		{
			Make(ExOuter, true, true);
		}
		
		public ExceptionMessage(Exception ExOuter, bool MakeAllInfo, bool MakeMsgOnly)
		{
			Make(ExOuter, MakeAllInfo, MakeMsgOnly);
		}
		
		public void Make(Exception ExOuter, bool MakeAllInfo, bool MakeMsgOnly)
		{
			StringBuilder	SbAllInfo = MakeAllInfo ? new StringBuilder(2048) : null;
			StringBuilder	SbMsgOnly = MakeMsgOnly ? new StringBuilder(1024) : null;
			Exception		ExInner = ExOuter;
			bool			IsNotFirst = false;

			while (ExInner != null)
			{
				string		EiMsg = ExInner.Message;
				
				if (MakeMsgOnly)
				{
					// If this isn't the first entry, output a blank line between the entries
					if (IsNotFirst)
						SbMsgOnly.AppendLine();
						
					// Entries back to front, with blank line between
					SbMsgOnly.Append(EiMsg);
				}
					
				if (MakeAllInfo)
				{
					// If this isn't the first entry, output a blank line between the entries
					if (IsNotFirst)
						SbAllInfo.AppendLine();
						
					// Entries back to front, with blank line between
					SbAllInfo.Append(ExInner.GetType().ToString());
					SbAllInfo.Append(": ");
					SbAllInfo.Append(EiMsg);
					
					// Stack trace right after each message, with no blank line between
					string		EiStackTrace = ExInner.StackTrace;
					if (!String.IsNullOrEmpty(EiStackTrace))
					{
						SbAllInfo.AppendLine();
						SbAllInfo.Append(EiStackTrace);
					}
				}

				ExInner = ExInner.InnerException;
				IsNotFirst = true;
			}
			
			AllInfo = MakeAllInfo ? SbAllInfo.ToString() : null;
			MsgOnly = MakeMsgOnly ? SbMsgOnly.ToString() : null;
		}

		// Utility methods, for compatiblity with the old methods
		
		public static string GetAllInfo(Exception ExOuter)
		{
			ExceptionMessage		EM = new ExceptionMessage(ExOuter, true, false);
			return EM.AllInfo;
		}

		public static string GetMsgOnly(Exception ExOuter)
		{
			ExceptionMessage		EM = new ExceptionMessage(ExOuter, false, true);
			return EM.MsgOnly;
		}
	}

}	// Teltavan
