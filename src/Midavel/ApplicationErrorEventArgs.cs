/*
 * Event data carrying the ApplicationErrorCode passed to onDataLoadError.
 */
using UnityEngine;
using System;

namespace Midavel
{
	public class ApplicationErrorEventArgs : EventArgs
	{
		public ApplicationErrorCode code;
		
		public ApplicationErrorEventArgs(ApplicationErrorCode code) {
			this.code = code;
		}
	}
}
