/*
 * Shows which of three 3D character quality settings is active by toggling an on and an off object
 * per setting: left for X1_, center for X2_, right for X4_. The value is read from
 * GameQualityController on each activation. A Change3DCharsQuality message writes the new value
 * back there and redraws.
 */
using UnityEngine;

public class UIWindowOptions : SimpleWindow
{
    public GameObject LeftOn;
    public GameObject LeftOff;
    public GameObject CenterOn;
    public GameObject CenterOff;
    public GameObject RightOn;
    public GameObject RightOff;

    public UILabel VersionLabel;

    private QualityPrefixs _quality;

    public UIWindowOptions()
    {
    
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        _quality = GameQualityController.QualityModelPrefix;
       
        UpdateView();
    }

    protected override void Init()
    {
        base.Init();

        UpdateLanguage();
        Messenger.AddListener<QualityPrefixs>(GameEvents.Change3DCharsQuality.ToString(), UpdateQuality);
        Messenger.AddListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLanguage);
    }

    void UpdateLanguage()
    {
    }

    protected override void Destroyed()
    {
        base.Destroyed();

        Messenger.RemoveListener<QualityPrefixs>(GameEvents.Change3DCharsQuality.ToString(), UpdateQuality);
        Messenger.RemoveListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLanguage);
    }

    void UpdateQuality(QualityPrefixs quality)
    {
        GameQualityController.QualityModelPrefix = quality;
        _quality = quality;
        UpdateView();
    }

    void UpdateView()
    {
        // Exactly one on object shows for those three values; any other value shows all three as
        // off.
        NGUITools.SetActive(LeftOn, _quality == QualityPrefixs.X1_);
        NGUITools.SetActive(LeftOff, _quality != QualityPrefixs.X1_);

        NGUITools.SetActive(CenterOn, _quality == QualityPrefixs.X2_);
        NGUITools.SetActive(CenterOff, _quality != QualityPrefixs.X2_);

        NGUITools.SetActive(RightOn, _quality == QualityPrefixs.X4_);
        NGUITools.SetActive(RightOff, _quality != QualityPrefixs.X4_);
    }
}
