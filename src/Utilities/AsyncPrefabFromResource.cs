/*
 * Loads a prefab from Resources without blocking. It spawns a temporary loader object to host the
 * coroutine and destroys that object once the prefab is instantiated and the callback has run.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Britenia.Utilities
{
public class AsyncPrefabFromResource : MonoBehaviour
{
	/// <summary>
	/// These shorter overloads pass a null callback, so the caller never receives the created
	/// object.
	/// </summary>
	public static void Instantiate(string prefabName) { Instantiate(prefabName, Vector3.zero, Quaternion.identity, null); }
	public static void Instantiate(string prefabName, Vector3 position, Quaternion rotation) { Instantiate(prefabName, position, rotation, null); }
	public static void Instantiate(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> onReadyCallback)
	{
		AsyncPrefabFromResource prefabLoader = GameObjectUtilties.CreateObjectWithBehaviour<AsyncPrefabFromResource>("PrefabLoader");
		
		prefabLoader.StartCoroutine(prefabLoader.AsyncInstantiate(prefabName, position, rotation, onReadyCallback));
	}
	
	IEnumerator AsyncInstantiate(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> onReadyCallback)
	{
	    Debug.Log("Starting load");
		ResourceRequest resourceRequest = Resources.LoadAsync(prefabName);
	    yield return resourceRequest;

       	Debug.Log("resource ready");
		
		// The callback receives null when the asset is not found, or when the loaded asset is not
		// a GameObject.
		GameObject go = resourceRequest.asset == null ? null : UnityEngine.Object.Instantiate(resourceRequest.asset, position, rotation) as GameObject;
       	if (onReadyCallback != null) { onReadyCallback(go); }
		
		Destroy(this.gameObject);
	}
}
}
