// Stand-in for the RenmeTraCrosspromo cross-promotion panel: no partner service, it keeps that the panel was shown.
using UnityEngine;

public class RenmeTraCrosspromo
{
	static RenmeTraCrosspromo instance;

	public bool panelShown;
	public int timesShown;

	public static RenmeTraCrosspromo Instance
	{
		get
		{
			if (instance == null)
				instance = new RenmeTraCrosspromo();
			return instance;
		}
	}

	public void showPanel()
	{
		panelShown = true;
		timesShown++;
		Debug.Log("Cross-promotion panel shown");
	}
}
