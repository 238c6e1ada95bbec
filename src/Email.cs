// The game's e-mail helper: opens a mailto: link.
using System;
using UnityEngine;

public static class Email
{
	public static void SendEmail(string to, string subject, string body)
	{
		Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
