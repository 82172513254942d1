/*
 * Loads one string from a packaged asset and splits it on semicolons. Each UpdateText call shows
 * the next piece in the child Text, starting with the first once loading ends. The call after the
 * last piece quits the application.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class TextUpdater : MonoBehaviour 
{
	string[] content;

	int idx = 0;

	void Start()
	{
		StartCoroutine(LoadText());
	}

	IEnumerator LoadText()
	{
		using (var reader = new WWW("jar:file://" + Application.dataPath + "!/assets/gametext.text"))
		{
			yield return reader;

			using (var stream = new MemoryStream(reader.bytes))
			{
				content = (new BinaryFormatter().Deserialize(stream) as string).Split(';');
			}
		}

		UpdateText();
	}

	internal void UpdateText()
	{
		if (content == null)
			return;

		if (idx != content.Length)
			GetComponentInChildren<Text>().text = content[idx++];
		else
			Application.Quit();
	}
}
