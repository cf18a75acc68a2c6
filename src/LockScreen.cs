/*
 * Singleton that toggles the BoxCollider on the object tagged locker, found once when the instance
 * is created; if none exists then, every call does nothing and isLocking stays false.
 */
using UnityEngine;

public class LockScreen{

	private LockScreen()
	{
		locker=GameObject.FindGameObjectWithTag("locker");
	}
	private static LockScreen ls=new LockScreen();
	public static LockScreen getInstance()
	{ 
		return ls; 
	}
	private GameObject locker;

	public void lockAll()
	{
		if(locker!=null)//如果存在遮罩，就不再加，只是打开即可
		{
			locker.GetComponent<BoxCollider>().enabled=true;
		}
	}
	public void unlockAll()
	{
		if(locker!=null)
		{
			locker.GetComponent<BoxCollider>().enabled=false;
		}
	}
	public bool isLocking()
	{
		if(locker!=null && locker.GetComponent<BoxCollider>().enabled)
		{
			return true;
		}
		return false;
	}
}
