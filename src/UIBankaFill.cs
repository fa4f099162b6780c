/*
 * Sets the slider and the foreground fill from one value, shows the thumb only inside the view
 * range, and widens the thumb linearly across StartValue to EndValue.
 */
using UnityEngine;

public class UIBankaFill : MonoBehaviour {
    public UISprite ForegroundSprite;
    public UISprite ThumbSprite;
    public float MinValueToView;
    public float MaxValueToView;
    public float StartValue;
    public float EndValue;
    public float SizeThumbStart = 10;
    public float SizeThumbEnd = 10;
    public float _deltaSizeThumb;
    public UISlider Slider;

    void Awake()
    {
        // Width change per unit of value; with SizeThumbStart 10, SizeThumbEnd 30, StartValue 0
        // and EndValue 1 this is 20.
        _deltaSizeThumb = (SizeThumbEnd - SizeThumbStart)/(EndValue - StartValue);
    }

    public void SetNewVal(float value)
    {
        Slider.value = value;
        if (MinValueToView > value || MaxValueToView < value)
        {
            NGUITools.SetActive(ThumbSprite.gameObject, false);
        }
        else
        {
            // Outside StartValue to EndValue the thumb keeps its last width; with the numbers
            // above, value 0.5 gives width 10 + 0.5 * 20 = 20, and the height is kept.
            if (value >= StartValue && value <= EndValue)
            {
                ThumbSprite.SetDimensions((int)(SizeThumbStart + (value - StartValue) * _deltaSizeThumb),(int) ThumbSprite.localSize.y);
            }
            NGUITools.SetActive(ThumbSprite.gameObject, true);
        }
        ForegroundSprite.fillAmount = value;
    }
}
