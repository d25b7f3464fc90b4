/*
 * Popup base that reports its outcome via ActionComplete; dismissal reports CLOSED, then destroys
 * the popup's game object.
 */
using System;
using UnityEngine;

public class BaseAndroidPopup : MonoBehaviour
{
		/// <summary>
		/// The empty default delegate lets it be raised without a null check when nobody
		/// subscribed.
		/// </summary>
		public event Action<AndroidDialogResult> ActionComplete = delegate { };

		public string title;

		public string message;

		public void onDismissed(string data)
		{
			ActionComplete(AndroidDialogResult.CLOSED);
			UnityEngine.Object.Destroy(base.gameObject);
		}

		protected void DispatchAction(AndroidDialogResult res)
		{
			ActionComplete(res);
		}
}
