/*
 * Waits half a second after starting, then loads the "menu" scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Preload : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine(Loading());
	}

	IEnumerator Loading()
	{
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("menu");
	}
}
