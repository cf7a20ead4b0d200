/*
 * Carries an on/off flag and an optional message with an event; both are set once in the
 * constructor and read only through getters.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Events
{
	class StatusEventArgs : EventArgs
	{
		bool enabled;
		string message;
		public bool GetEnabled(){return enabled;}
		void SetEnabled(bool value){ enabled=value;}
		public string GetMessage(){return message;}
		void SetMessage(string value){message=value;}
		public StatusEventArgs(bool enabled,string message="")
		{
			SetEnabled(enabled);
			SetMessage(message);
		}

	}
}
