/*
 * Singleton holding one receiver object; Escape reaches it as an onKeyCode message, while other
 * keys and a missing or destroyed receiver are ignored.
 */
using UnityEngine;

public class keyMonitor {

	private GameObject currentReceiver;

	private keyMonitor()
	{
	}

	private static keyMonitor km = new keyMonitor();

	public static keyMonitor getInstance()
	{
		return km;
	}

	public void receiverKeyCode(KeyCode kc)
	{
		if(kc==KeyCode.Escape)
		{
			if(currentReceiver)
			currentReceiver.SendMessage("onKeyCode",kc);
		}
		 
	}

	public GameObject CurrentReceiver
	{
		get { return currentReceiver; }
		set { currentReceiver = value; }
	}
}
