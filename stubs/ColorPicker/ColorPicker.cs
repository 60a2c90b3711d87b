// Stands in for the third-party HSV colour picker (its CurrentColor): the colour is read and set through R, G, B and A sliders.
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
	public Slider sliderR;
	public Slider sliderG;
	public Slider sliderB;
	public Slider sliderA;

	public Color CurrentColor
	{
		get { return new Color(sliderR.value, sliderG.value, sliderB.value, sliderA.value); }
		set
		{
			sliderR.value = value.r;
			sliderG.value = value.g;
			sliderB.value = value.b;
			sliderA.value = value.a;
		}
	}
}
