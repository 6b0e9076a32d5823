/*
 * Listens to Unity's log stream while the component is enabled and passes each distinct error or
 * exception, keyed by its stack trace, to OnLogError subscribers; assertions, warnings and plain
 * messages are dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaRo {
	public class UnityErrorTracker : CrossSceneSingelton<UnityErrorTracker>
	{
		/// <summary>
		/// Starting with an empty handler keeps the event non-null even with no subscribers.
		/// </summary>
		public event Action<ERROR_TYPE, string, string> OnLogError = (a,s,d) => {};

		private List<string> errors = new List<string>();

		private bool _inited;

		/// <summary>
		/// Only sets a flag; the log subscription happens in OnEnable, not here.
		/// </summary>
		public void Init() {
			if (_inited) {
				return;
			}
			
			_inited = true;
		}

		private void OnEnable()
		{
			Application.logMessageReceived += OnLog;
		}

		private void OnDisable()
		{
			Application.logMessageReceived -= OnLog;
		}
		
		void OnLog(string condition, string stackTrace, LogType type)
		{
			switch (type) {
				case LogType.Assert:
					LogAssertion(condition, stackTrace);
					break;
				case LogType.Error:
					LogError(condition, stackTrace);
					break;
				case LogType.Exception:
					LogException(condition, stackTrace);
					break;
				case LogType.Warning:
					LogWarning(condition, stackTrace);
					break;
				case LogType.Log:
					LogMessage(condition, stackTrace);
					break;
			}
		}
		
		private void LogAssertion(string condition, string stackTrace)
		{
		}
		
		private void LogException(string condition, string stackTrace)
		{
			if (isDublicateError(stackTrace)) return;
			OnLogError?.Invoke(ERROR_TYPE.EXCEPTION, condition, stackTrace);
		}

		private void LogError(string condition, string stackTrace)
		{
			if (isDublicateError(stackTrace)) return;
			OnLogError?.Invoke(ERROR_TYPE.ERROR, condition, stackTrace);
		}
		
		private void LogWarning(string condition, string stackTrace)
		{
		}
		
		private void LogMessage(string condition, string stackTrace)
		{
		}

		/// <summary>
		/// Records each new stack trace and reports any repeat, so a given trace is forwarded once
		/// for the object's lifetime even if the message text differs; errors and exceptions share
		/// one list.
		/// </summary>
		private bool isDublicateError(string stackTrace) {
			if (errors.Contains(stackTrace)) {
				return true;
			}
			errors.Add(stackTrace);
			return false;
		}
	}
}
