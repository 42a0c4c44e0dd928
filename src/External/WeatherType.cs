/*
 * Weather types as the game's hashes, which World.CurrentWeather casts to uint and passes to the
 * weather native. The uint base lets hashes at or above 0x80000000, such as Overcast, be written
 * as they are, with no negative values.
 */
namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's weather type hashes.
    /// </summary>
    public enum WeatherType : uint
    {
        Overcast = 0xBB898D2D,
        Rain = 0x54A69840,
        Fog = 0xD61BDE01,
        Snowlight = 0x23FB812B,
        Thunder = 0xB677829F,
        Blizzard = 0x27EA2814,
        Snow = 0xEFB6EFF6,
        Misty = 0x5974E8E5,
        Sunny = 0x614A1F91,
        HighPressure = 0xF5A87B65,
        Clearing = 0x6DB1A50D,
        Sleet = 0xCA71D7C,
        Drizzle = 0x995C7F44,
        Shower = 0xE72679D5,
        SnowClearing = 0x641DFC11,
        OvercastDark = 0x19D4F1D9,
        Thunderstorm = 0x7C1C4A13,
        Sandstorm = 0xB17F6111,
        Hurricane = 0x320D0951,
        Hail = 0x75A9E268,
        Whiteout = 0x2B402288,
        GroundBlizzard = 0x7F622122,
    }
}
