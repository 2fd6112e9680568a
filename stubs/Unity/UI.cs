// Stand-in for Unity's UI and events, TextMesh Pro and the CRT camera effect (none of them the real
// thing): values and events only, nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    // The controls tell their listeners only when the value changes, as in Unity.
    public class Slider : Behaviour
    {
        float current;
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new();

        public float value
        {
            get => current;
            set
            {
                float next = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (next == current)
                    return;
                current = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    public class Toggle : Behaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new();

        public bool isOn
        {
            get => on;
            set
            {
                if (value == on)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        int current;
        public List<OptionData> options = new();
        public UnityEvent<int> onValueChanged = new();

        /// <summary>-1 stays allowed: a placeholder dropdown with no choice.</summary>
        public int value
        {
            get => current;
            set
            {
                // No clamp to the option range here, unlike TextMesh Pro's dropdown.
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData { text = t }));
        /// <summary>
        /// Empty here, while TextMesh Pro updates the caption to the chosen option.
        /// </summary>
        public void RefreshShownValue() { }
    }
}

namespace BrewedInk.CRT
{
    public class CRTCameraBehaviour : MonoBehaviour
    {
        public CRTData data = new();
    }

    public class CRTData
    {
        public ColorScans colorScans = new();
        public MaxColorChannels maxColorChannels = new();
        public float vignette;
    }

    public class ColorScans
    {
        public float greenChannelMultiplier = 1f, redBlueChannelMultiplier = 1f;
    }

    public class MaxColorChannels
    {
        public int red = 255, green = 255;
    }
}
