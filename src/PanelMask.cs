/*
 * Singleton that shows or hides the MeshRenderer of the object tagged masker, found once when the
 * instance is created; without such an object both calls do nothing.
 */
using UnityEngine;

public class PanelMask{

	private PanelMask()
	{
		masker=GameObject.FindGameObjectWithTag("masker");
	}
	private static PanelMask pm=new PanelMask();
	public static PanelMask getInstance()
	{ 
		return pm; 
	}
	private GameObject masker;

	public void maskAll()
	{
		if(masker!=null)//如果存在遮罩，就不再加，只是打开即可
		{
			masker.GetComponent<MeshRenderer>().enabled=true;
		}
	}
	public void unMaskAll()
	{
		if(masker!=null)
		{
			masker.GetComponent<MeshRenderer>().enabled=false;
		}
	}

}
