// Stand-in for the Google Analytics plug-in: LogScreen prints the screen name instead of sending it.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LogScreen(string title) => Debug.Log("Analytics screen: " + title);
}
