public static class Singleton
{
    // World units in one metre: the jump impulse of 20 and the top speed of 47 units/s fit about 10.
    public const float UnitsPerMetre = 10f;

    public static float TurnToMetres(float units)
    {
        return units / UnitsPerMetre;
    }
}
