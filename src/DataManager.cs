using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
	void Awake()
	{
		object o = Common.appConfig;
		o = Common.appData;
		o = Common.userData;
		o = Common.userSettings;
		Common.appConfig.addPropertyListener("cardData", OnCardDataChanged);
	}

	void Start()
	{
		StartCoroutine(Poll());
	}

	IEnumerator Poll()
	{
		while (true)
		{
			// The rate is read every second, so "fast poll" takes effect within the current wait.
			for (int s = 0; s < Common.appData.externalDataPollRate; ++s)
				yield return new WaitForSeconds(1f);
			Utils.OpenURL(Common.appConfig.remoteURL, OnRemoteData);
		}
	}

	void OnRemoteData(WWW www)
	{
		if (null != www.error) return;
		Dictionary<string, object> data;
		try
		{
			data = tiny.jsontocs.FromJson(www.text) as Dictionary<string, object>;
		}
		catch (System.Exception)
		{
			return;
		}
		if (null == data) return;
		foreach (KeyValuePair<string, object> kvp in data)
		{
			object current = Common.appConfig.getMember(kvp.Key);
			if (null == current) continue;
			object value = Utils.ChangeType(Utils.HomogeniseObject(kvp.Value), current.GetType());
			if (null != value && value.GetType() == current.GetType()) Common.appConfig.setMember(kvp.Key, value);
		}
	}

	void OnCardDataChanged(object sender, PropertyListenerArgs e)
	{
		CardFactory.Rebuild((AppConfig.gameDef[])e.NewValue);
		MainCanvas.screenMain.DispatchEvent("CardDataChanged");
	}
}
