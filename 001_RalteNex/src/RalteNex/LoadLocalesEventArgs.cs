/*
 * Event data that hands LoadLanguages subscribers the language table while it is being built, so
 * they can change it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalteNex
{
	public class LoadLocalesEventArgs : EventArgs
	{
		public LoadLocalesEventArgs(Dictionary<SystemLanguage, LocalizationInfo> locales)
		{
			this.locales = locales;
		}

		public Dictionary<SystemLanguage, LocalizationInfo> locales { get; private set; }
	}
}
