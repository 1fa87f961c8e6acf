/// <summary>
/// Game-wide constants.
/// </summary>
public static class Define
{
    // Glyphs of the UI font that draw the coin and medal icons; the HUD's refill label ends with
    // the coin one.
    public const string SoftCurrencyChar = "<";
    public const string HardCurrencyChar = ">";

    // Debug switch: true leaves the obstacle patterns out of the track.
    public const bool IsObstacleDisabled = false;
}
