/*
 * A singleton text popup. It starts hidden, and ShowPopup sets its text and turns on every listed
 * game object.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BeastBreaker.UI
{
public class Popup : VoSingleton<Popup>
{
	public int touchLayer = 4000;
	public List<GameObject> gameObjects;
	public TextMeshPro textField;

    bool active = false;

    public override void Awake()
	{
		base.Awake();
		// Called after the singleton setup in base.Awake, so the popup objects are turned off from
		// the start.
		Hide();
	}

	public void ShowPopup(string text)
	{
		textField.text = text;
        foreach (GameObject go in gameObjects)
        {
            go.SetActive(true);
        }

        active = true;
	}
    
	/// <summary>
	/// Turns off the same listed objects that ShowPopup turns on.
	/// </summary>
	void Hide()
	{
        active = false;
        foreach (GameObject go in gameObjects)
        {
            go.SetActive(false);
        }
	}

	void Update()
	{
	}
}
}
