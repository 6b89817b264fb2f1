/*
 * Drives the example level through Escena. Each test calls Cargar for a fresh level, feeds typed
 * lines through the local Orden, and asserts on the returned text, on PlayerPrefs, and on the
 * statics that the host and scripts expose. The text is the captured console output followed by
 * the state line, so vibration messages come first. Values that outlive a test (time scale, sound,
 * vibration and modo) are reset in the constructor, while the saved moneyTotal is not.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's level and plays typed lines through the scripts.</summary>
public class JuegoTests
{
    public JuegoTests()
    {
        // As a fresh start of the game: time runs, and sound, vibration and modo have their defaults.
        Time.timeScale = 1f;
        PlayerPrefs.SetInt("sound", 1);
        PlayerPrefs.SetInt("modo", 1);
        // Both the saved and the live sound flag are set, because one theory gives them different
        // values.
        GlobalVars.sound = true;
        GlobalVars.vib = true;
    }

    /// <summary>What the line prints, vibration lines included.</summary>
    static string Orden(string linea)
    {
        var salida = new StringWriter();
        var consola = Console.Out;
        Console.SetOut(salida);
        string estado = Escena.Orden(linea);
        Console.SetOut(consola);
        // Output printed while the line ran, such as Vibration's messages, comes before the state,
        // so StartsWith checks can look for "vibrate".
        return salida + estado;
    }

    [Fact]
    public void Countdown_ShowsTimeLeftAsMinutesAndSeconds()
    {
        Escena.Cargar(1, 90);
        // "wait 0.5" is 25 frames of 0.02 s.
        Assert.StartsWith("time 01:29 white", Orden("wait 0.5"));
    }

    [Fact]
    public void GameOver_AtZeroShowsMenuAndStopsTime()
    {
        Escena.Cargar(1, 1);
        // "wait 1.1" is 55 frames, past the level's one second.
        Assert.Contains("time 00:00 red | menu GameOverMenu |", Orden("wait 1.1"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void PauseAndResume()
    {
        Escena.Cargar(1, 60);
        string pausa = Orden("escape");
        Assert.StartsWith("time 00:59 white | menu PauseMenu |", pausa);
        // While paused, a second of frames changes nothing: Frame skips FixedUpdate and Update
        // gets deltaTime 0.
        Assert.Equal(pausa, Orden("wait 1"));
        Assert.Contains("menu none", Orden("tap Resume"));
        Assert.StartsWith("time 00:58", Orden("wait 1"));
    }

    [Fact]
    public void Posar_SwapsMachineForLorryAndItsCameras()
    {
        Escena.Cargar(1, 60);
        Assert.StartsWith("vibrate 200 ms", Orden("enter Posar"));
        Assert.False(Escena.maquina.activeSelf);
        Assert.False(Escena.camionEstatico.activeSelf);
        Assert.True(Escena.camion.activeSelf);
        // The swap shows the lorry's cameras, and the tap moves to index 1 of the level-1 lorry
        // set.
        Assert.Contains("camera CE1 |", Orden("tap changeCamera"));
    }

    [Fact]
    public void PuntoFin_ShowsSuccessAndSavesTheMoney()
    {
        Escena.Cargar(1, 60);
        // moneyTotal carries over from earlier tests, so the expected total is built from the
        // value read here.
        int dinero = PlayerPrefs.GetInt("moneyTotal");
        Orden("enter Posar");
        // Leaving Posar first stops its stays before the end trigger is entered.
        Orden("exit");
        Orden("enter PuntoFin");
        // "wait 3" is 150 frames, enough for the end trigger. next is off because the constructor
        // sets modo 1.
        Assert.Contains($"menu SuccessMenu 00:02 150 total {dinero + 150} next off", Orden("wait 3"));
    }

    [Fact]
    public void ChangeCamera_CyclesThreeCamerasOneAtATime()
    {
        Escena.Cargar(1, 60);
        Assert.Contains("camera Excavadora0 |", Escena.Estado());
        Assert.Contains("camera Excavadora1 |", Orden("tap changeCamera"));
        Assert.Contains("camera Excavadora2 |", Orden("tap changeCamera"));
        Assert.Contains("camera Excavadora0 |", Orden("tap changeCamera"));
    }

    [Fact]
    public void RetryNextLevelAndExit_AskForTheirScenes()
    {
        Escena.Cargar(1, 60);
        Orden("escape");
        Assert.StartsWith("scene Loading", Orden("tap Retry"));
        Assert.StartsWith("time 00:59", Orden("wait 0.5"));
        // Sets the finished flag directly, so next_level can be tried without driving the lorry.
        UIController.Terminado = true;
        Orden("wait 0.02");
        // The reload for level 2 shows the Toro cameras from index 0.
        Assert.Contains("camera Toro0 |", Orden("tap next_level"));
        Assert.Equal(2, GlobalVars.nivel);
        Assert.StartsWith("time 00:59", Orden("wait 0.5"));
        Assert.Equal("scene Inicio", Orden("tap Exit"));
    }

    [Fact]
    public void WheelButtons_TurnForwardBackwardAndStop()
    {
        Escena.Cargar(1, 60);
        Orden("tap girar");
        // 5 frames give 36 degrees; frenar then turns back for 10 frames to -36, and cancelGiro
        // holds it there.
        Assert.Contains("wheel 36.0 |", Orden("wait 0.1"));
        Orden("tap frenar");
        Assert.Contains("wheel -36.0 |", Orden("wait 0.2"));
        Orden("tap cancelGiro");
        Assert.Contains("wheel -36.0 |", Orden("wait 0.1"));

        // Another holder, turned 30 degrees about x, turns the wheel on from 30 degrees.
        Escena.Cargar(1, 60);
        var otras = new GameObject("Ruedas2");
        otras.transform.localRotation = Quaternion.Euler(new Vector3(30, 0, 0));
        otras.AddComponent<rotacion_reloj>().ruedaTD = GameObject.all.Find(o => o.name == "ruedaTD");
        // The tap starts Ruedas2 first, since Llamar runs Arrancar for objects made after Cargar.
        Orden("tap girar");
        // The holder's 30 degrees plus the usual 36.
        Assert.Contains("wheel 66.0 |", Orden("wait 0.1"));
    }

    [Fact]
    public void AICar_SteersToItsWaypointAndMovesOnWithin5m()
    {
        Escena.Cargar(1, 60);
        Assert.Contains("car steer 0.0 torque 150.0", Orden("car 0 14 300"));
        // The first frame within 5 m still aims at the first waypoint; the next frame steers
        // toward (20,0,20).
        Assert.Contains("car steer 0.0 torque 150.0", Orden("car 0 16 300"));
        Assert.Contains("car steer 19.6 torque 0.0", Orden("car 0 16 300"));
    }

    [Fact]
    public void TimeBar_WhiteFrom15RedBelow()
    {
        Escena.Cargar(1, 15);
        Assert.StartsWith("time 00:14 white", Orden("wait 0.02"));
        // Text and colour come from the same frames, with the colour turning red one frame after
        // the text reads 00:14.
        Assert.StartsWith("time 00:14 red", Orden("wait 0.02"));
    }

    [Fact]
    public void GameOver_WinsOverSuccessOnTheSameStep()
    {
        Escena.Cargar(1, 60);
        // Time is out and the level is finished on the same step.
        GlobalVars.tiempoPartida = 0;
        UIController.Terminado = true;
        Assert.Contains("menu GameOverMenu |", Orden("wait 0.1"));
    }

    [Fact]
    public void PuntoFin_EndsOnThe101stStay()
    {
        Escena.Cargar(1, 60);
        Orden("enter Posar");
        Orden("exit");
        Orden("enter PuntoFin");
        // "wait 2" is 100 frames, so 100 stays pass without the end; the next frame is the 101st.
        Assert.DoesNotContain("vibrate", Orden("wait 2"));
        Assert.True(Escena.camion.activeSelf);
        Assert.StartsWith("vibrate 200 ms", Orden("wait 0.02"));
        Assert.True(UIController.Terminado);
        Assert.False(Escena.camion.activeSelf);
    }

    [Theory]
    [InlineData(4, 2, "off")]
    [InlineData(1, 1, "off")]
    [InlineData(1, 2, "on")]
    public void Next_HiddenAtLevel4AndInModo1(int nivel, int modo, string next)
    {
        // Set before Cargar, as Main does.
        PlayerPrefs.SetInt("modo", modo);
        Escena.Cargar(nivel, 60);
        UIController.Terminado = true;
        Assert.Contains("next " + next + " |", Orden("wait 0.02"));
    }

    [Fact]
    public void NextLevel_AtLevel6GoesToMissionSelection()
    {
        Escena.Cargar(6, 60);
        // Level 6 has no next level, and the request for another scene ends the host's loop.
        Assert.Equal("scene SeleccionMisiones", Orden("tap next_level"));
        Assert.True(Escena.Acabada);
    }

    [Theory]
    [InlineData(true, 0, false)]
    [InlineData(false, 1, true)]
    public void Sounds_AndVibration_FollowTheirSettings(bool sound, int soundGuardado, bool vib)
    {
        GlobalVars.sound = sound;
        PlayerPrefs.SetInt("sound", soundGuardado);
        GlobalVars.vib = vib;
        // 0.1 s runs out within "wait 0.2", so the game-over sound is checked after the level is
        // lost.
        Escena.Cargar(1, 0.1f);
        Assert.Equal(sound, Escena.maquina.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(vib, Orden("enter Posar").Contains("vibrate"));
        Orden("wait 0.2");
        Assert.Equal(soundGuardado == 1, Escena.ui.audio_gameover.isPlaying);
    }

    [Theory]
    [InlineData(2, "Toro", "CT")]
    [InlineData(3, "Hormigonera", "CH")]
    [InlineData(4, "Doomper", "CD")]
    public void Level_PicksTheCameraSet_AndTheLorryKeepsTheIndex(int nivel, string maquina, string camion)
    {
        Escena.Cargar(nivel, 60);
        Assert.Contains($"camera {maquina}1 |", Orden("tap changeCamera"));
        Orden("enter Posar");
        // The lorry's set continues from index 1, so one more tap shows index 2.
        Assert.Contains($"camera {camion}2 |", Orden("tap changeCamera"));
    }

    [Fact]
    public void AICar_CutsTorqueBeyond30Degrees_AndLoopsItsRoute()
    {
        Escena.Cargar(1, 60);
        // The waypoint (0,0,20) lies 28.8 degrees off the car's forward axis from (-11,0) and 31.0
        // degrees off from (-12,0), which puts the two cases on either side of 30 degrees.
        Assert.Contains("car steer 9.6 torque 59.1", Orden("car -11 0 300"));
        Assert.Contains("car steer 10.3 torque 0.0", Orden("car -12 0 300"));
        Orden("car 0 16 300");
        Orden("car 20 16 300");
        Orden("car 20 4 300");
        // After the third waypoint the route loops back to (0,0,20), which lies to the left of
        // (20,4), so the steer is negative.
        Assert.Contains("car steer -15.6", Orden("car 20 4 300"));
    }

    [Fact]
    public void AICar_ShiftsGears_AndTakesPitchFromEngineRpm()
    {
        Escena.Cargar(1, 60);
        // Going back to 300 rpm shifts down to gear 0 again.
        Assert.Contains("gear 0 pitch 1.40", Orden("car 0 0 300"));
        Assert.Contains("gear 2 pitch 2.00", Orden("car 0 0 1000"));
        Assert.Contains("gear 0 pitch 1.20", Orden("car 0 0 300"));
    }
}
