/*
 * Event data that holds two DataTables, one of arguments and one of output, each readable and
 * replaceable through a property.
 */
using System;
using System.Data;
using System.Management;
using System.IO.Compression;

namespace Talberen.ralneDor.Utilities
{
	public class NotifyActionEventArgs : EventArgs
	{
		#region declarations
		private DataTable _dtblOutTable;
		private DataTable _dtblArgs;
		#endregion

		#region Constructor
		/// <summary>
		/// Both tables stay null until the properties are set.
		/// </summary>
		public NotifyActionEventArgs()
		{
		}

		/// <summary>
		/// Stores the given table references as they are, without checking for null.
		/// </summary>
		public NotifyActionEventArgs (DataTable pdtblArgs, DataTable pdtblOut)
		{
			_dtblArgs = pdtblArgs;
			_dtblOutTable = pdtblOut;
		}
		#endregion
	
		#region properties
		public DataTable Args 
		{
			get 
			{
				return _dtblArgs;
			}
			set 
			{
				_dtblArgs = value;
			}
		}

		public DataTable OutTable 
		{
			get 
			{
				return _dtblOutTable;
			}
			set 
			{
				_dtblOutTable = value;
			}
		}
		#endregion
	}
    
}
