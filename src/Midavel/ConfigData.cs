/*
 * Empty serializable type that ApplicationController parses config.json into.
 */
using UnityEngine;
using System;

namespace Midavel
{
	[Serializable]
	public class ConfigData
	{
		public ConfigData()
		{
		}
	}
}
