/*
 * A singleton that writes each message to Unity's debug log.
 */
using UnityEngine;

public class Logger : MonoSingleton<Logger>
{
	public void Log(string message)
	{
		Debug.Log(message);
	}
}
