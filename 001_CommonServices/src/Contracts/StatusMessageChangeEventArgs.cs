using System;
using Model;

namespace Contracts
{
	/// <summary>
	/// The status line to show: its icon character, the language key of its text and its type.
	/// </summary>
	public class StatusMessageChangeEventArgs : EventArgs
	{
		public bool GpsDisabled { get; set; }
		public string Icon { get; set; }
		public string MessageLangKey { get; set; }
		public StatusMessageType Type { get; set; }
	}
}
