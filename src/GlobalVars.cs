using UnityEngine;

/// <summary>
/// The game's shared settings, kept across scenes.
/// </summary>
public static class GlobalVars
{
    // Nivel actual, de 1 a 6.
    public static int nivel = 1;
    // Segundos que quedan, puestos al cargar el nivel.
    public static float tiempoPartida;
    public static bool sound = PlayerPrefs.GetInt("sound", 1) == 1;
    public static bool vib = true;
}
