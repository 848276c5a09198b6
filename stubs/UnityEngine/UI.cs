// Plain stand-in for the Unity engine's UI (not Unity's code): texts, images, sliders, input fields.
using System;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	/// <summary>The value stays within minValue..maxValue; onValueChanged is raised when it changes.</summary>
	public class Slider : Behaviour
	{
		public float minValue;
		public float maxValue = 1;
		public Action<float> onValueChanged;
		float current;

		public float value
		{
			get { return current; }
			set
			{
				float v = Math.Max(minValue, Math.Min(maxValue, value));
				if (v == current)
					return;
				current = v;
				if (onValueChanged != null)
					onValueChanged(v);
			}
		}
	}
}
