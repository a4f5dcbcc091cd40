/*
 * Delivers a long settings value and a language string to listeners.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
  public class SettingsEventArgs : EventArgs
  {
    public long Settings { get; set; }
	public string Language;
	}
}
