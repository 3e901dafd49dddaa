/*
 * Toggles effect objects by angle. Start hides each configured object, and UpdateEffect shows each
 * object whose angleRange (x, y) contains the given angle and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GachaBoxCategory : MonoBehaviour 
{
	[System.Serializable]
	public class CategoryConfig
	{
		public string categoryID;
		public List<CategoryAngleConfig> angleConfig;
	}

	[System.Serializable]
	public class CategoryAngleConfig
	{
		public Vector2 angleRange;
		public GameObject gameObject;
	}

	public List<CategoryConfig> categoryConfig;

	// Use this for initialization
	void Start () 
	{
		foreach (var _config in categoryConfig) 
		{
			foreach (var _angleConfig in _config.angleConfig) 
			{
				// Null entries are skipped; only objects active in the hierarchy are turned off.
				if (_angleConfig.gameObject != null && _angleConfig.gameObject.activeInHierarchy)
				{
					_angleConfig.gameObject.SetActive (false);
				}
			}
		}
	}

	public void UpdateEffect(float angle)
	{
		foreach (var _config in categoryConfig) 
		{
			foreach (var _angleConfig in _config.angleConfig) 
			{
				if (_angleConfig.gameObject == null)
				{
					continue;
				}

				// Both bounds are exclusive: with a range of (30, 90), an angle of 45 shows the
				// object and 30 or 90 hides it. Objects with overlapping ranges can be shown
				// together.
				if (_angleConfig.angleRange.x < angle && _angleConfig.angleRange.y > angle) 
				{
					_angleConfig.gameObject.SetActive (true);
				}
				else 
				{
					_angleConfig.gameObject.SetActive (false);
				}
			}
		}
	}

}
