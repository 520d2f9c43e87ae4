using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}

	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI()
	{
		// Drawing is handed to the Reporter on this same object, found once in Awake.
		reporter.OnGUIDraw();
	}
}
