public enum EventID
{
    OnSetScore,
    OnSliderLevel,
    OnSoundBreak
}
