// Plays the Unity engine's part for one level: builds the level's objects and wires the scripts'
// fields as the level's scene would, runs the frames, and passes on the typed taps, keys and triggers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the level's shared objects in statics. Cargar builds them, Orden turns each typed line
/// into frames or messages and then reports, and Frame, Arrancar and Llamar pass the engine's calls
/// to every active object.
/// </summary>
public static class Escena
{
    /// <summary>
    /// Seconds per frame. wait divides its argument by this, so "wait 0.5" runs 25 frames.
    /// </summary>
    const float Paso = 0.02f;
    static readonly CultureInfo Invariante = CultureInfo.InvariantCulture;
    /// <summary>
    /// Objects that have had Awake and Start, so each gets them once, the first time it is found
    /// active.
    /// </summary>
    static readonly HashSet<GameObject> arrancados = new HashSet<GameObject>();
    static readonly List<GameObject> camaras = new List<GameObject>();
    /// <summary>
    /// The level's starting seconds, kept so that a reload through the Loading scene starts with
    /// the same time again.
    /// </summary>
    static float tiempoNivel;
    static GameObject[] menus;
    /// <summary>
    /// The vehicle that got the last enter. Stays and the exit go to it even after the other
    /// vehicle takes over, and are dropped while it is inactive.
    /// </summary>
    static GameObject vehiculo;
    /// <summary>
    /// The collider of the trigger the vehicle is in, or null when it is in none. While it is set,
    /// each running frame sends it OnTriggerStay.
    /// </summary>
    static Collider dentro;
    public static UIController ui;
    public static GameObject maquina, camion, camionEstatico;
    static rotacion_reloj ruedas;
    static AICar_Script coche;
    /// <summary>
    /// Set once a scene other than Loading is asked for; Main then stops reading lines.
    /// </summary>
    public static bool Acabada;

    public static void Main(string[] args)
    {
        // The arguments are the level, its seconds and an optional modo. Modo goes into
        // PlayerPrefs before Cargar, so it is in place when Awake and Start run.
        if (args.Length > 2)
        {
            PlayerPrefs.SetInt("modo", int.Parse(args[2]));
        }
        Cargar(int.Parse(args[0]), float.Parse(args[1], Invariante));
        string linea;
        while (!Acabada && (linea = Console.ReadLine()) != null)
        {
            Console.WriteLine(Orden(linea));
        }
    }

    /// <summary>What the mission selection and the Loading scene do, then the level's scene.</summary>
    public static void Cargar(int nivel, float segundos)
    {
        // Dropping the previous load's objects keeps them from getting frames or messages, and the
        // started set is forgotten with them.
        GameObject.all.Clear();
        arrancados.Clear();
        camaras.Clear();
        dentro = null;
        Acabada = false;
        GlobalVars.nivel = nivel;
        GlobalVars.tiempoPartida = tiempoNivel = segundos;

        Nuevo<AudioSource>("Musica").gameObject.tag = "tiene_sonido";
        maquina = Objeto("Maquina");
        maquina.tag = "Player";
        maquina.AddComponent<AudioSource>();
        // The lorry starts inactive, so it gets no Start and no frames until something activates
        // it. Its Awake and Start then run on the next frame or tap.
        camion = Objeto("Camion", false);
        camionEstatico = Objeto("CamionEstatico");
        // The same Aparcar script serves both stages: on the machine its two targets are camion
        // and camionEstatico, and on the lorry they are CamionAparcado and MaquinaCargada.
        var aparcar = maquina.AddComponent<Aparcar>();
        aparcar.camion = camion;
        aparcar.camionEstatico = camionEstatico;
        var fin = camion.AddComponent<Aparcar>();
        fin.camion = Objeto("CamionAparcado", false);
        fin.camionEstatico = Objeto("MaquinaCargada", false);

        ui = Nuevo<UIController>("UI");
        // The array order fixes the order in which Estado joins the names of the active menus.
        menus = new[] { Objeto("PauseMenu", false), Objeto("GameOverMenu", false), Objeto("SuccessMenu", false), Objeto("InstruccionesMenu", false) };
        ui.PauseMenu = menus[0];
        ui.GameOverMenu = menus[1];
        ui.SuccessMenu = menus[2];
        ui.InstruccionesMenu = menus[3];
        ui.next = Nuevo<Image>("Next");
        ui.DineroSuccessText = Nuevo<Text>("Dinero");
        ui.TiempoSuccessText = Nuevo<Text>("Tiempo");
        ui.timeBar = Nuevo<Text>("TimeBar");
        ui.audio_gameover = Nuevo<AudioSource>("GameOverSound");

        // Each vehicle carries its cameras, so they show only while it is active.
        var camaraCtrl = Nuevo<CamerasController>("Cameras");
        camaraCtrl.cameraExcavadora = Camaras("Excavadora", maquina);
        camaraCtrl.cameraToro = Camaras("Toro", maquina);
        camaraCtrl.cameraHormigonera = Camaras("Hormigonera", maquina);
        camaraCtrl.cameraDoomper = Camaras("Doomper", maquina);
        camaraCtrl.cameraCE = Camaras("CE", camion);
        camaraCtrl.cameraCT = Camaras("CT", camion);
        camaraCtrl.cameraCH = Camaras("CH", camion);
        camaraCtrl.cameraCD = Camaras("CD", camion);

        ruedas = Nuevo<rotacion_reloj>("Ruedas");
        ruedas.ruedaTD = Objeto("ruedaTD");
        ruedas.ruedaTI = Objeto("ruedaTI");
        ruedas.ruedaDD = Objeto("ruedaDD");
        ruedas.ruedaDI = Objeto("ruedaDI");

        var ruta = Objeto("Waypoints");
        foreach (var punto in new[] { new Vector3(0, 0, 20), new Vector3(20, 0, 20), new Vector3(20, 0, 0) })
        {
            var waypoint = Objeto("Waypoint").transform;
            waypoint.position = punto;
            waypoint.parent = ruta.transform;
        }
        var cocheObj = Objeto("AICar");
        cocheObj.AddComponent<Rigidbody>();
        cocheObj.AddComponent<AudioSource>();
        coche = cocheObj.AddComponent<AICar_Script>();
        coche.FrontLeftWheel = Nuevo<WheelCollider>("FrontLeftWheel");
        coche.FrontRightWheel = Nuevo<WheelCollider>("FrontRightWheel");
        coche.GearRatio = new[] { 4f, 3f, 2f, 1.5f, 1f };
        coche.waypointContainer = ruta;
        // Only objects active now start here; the menus, the lorry and every camera get Awake and
        // Start on the first frame or tap after they are activated.
        Arrancar();
    }

    /// <summary>Runs one typed line and returns what it prints.</summary>
    public static string Orden(string linea)
    {
        // Empty entries are dropped, so extra spaces do no harm. An empty line or an unknown word
        // matches no case and only reports the state, while a missing argument throws.
        var w = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "wait":
                // Rounds the seconds to whole frames: "wait 1.1" is 55 frames, "wait 0.02" is one.
                for (int i = (int)Math.Round(float.Parse(w[1], Invariante) / Paso); i > 0; i--)
                {
                    Frame();
                }
                break;
            case "escape":
                Input.keysReleased.Add(KeyCode.Escape);
                Frame();
                // Cleared after the one frame, so GetKeyUp sees Escape in that frame only.
                Input.keysReleased.Clear();
                break;
            case "tap":
                // A tap is the button's method name, sent to every active object after any newly
                // active ones start, with no frame run.
                Llamar(w[1]);
                break;
            case "enter":
                // The receiving vehicle is chosen now and kept, so a later exit goes to the same
                // one.
                vehiculo = maquina.activeSelf ? maquina : camion;
                // Each enter makes a new active object, whose name (such as Posar or PuntoFin) is
                // the trigger name the scripts receive.
                dentro = Nuevo<Collider>(w[1]);
                vehiculo.SendMessage("OnTriggerEnter", dentro);
                break;
            case "exit":
                // The exit is sent only if the same vehicle is still active. dentro is cleared
                // either way, so stays stop.
                if (dentro != null && vehiculo.activeSelf)
                {
                    vehiculo.SendMessage("OnTriggerExit", dentro);
                }
                dentro = null;
                break;
            case "car":
                // "car x z rpm" places the car on the ground plane, sets both front wheels' rpm
                // and runs one frame.
                coche.transform.position = new Vector3(float.Parse(w[1], Invariante), 0, float.Parse(w[2], Invariante));
                coche.FrontLeftWheel.rpm = coche.FrontRightWheel.rpm = float.Parse(w[3], Invariante);
                Frame();
                break;
        }

        // A scene request made during the command decides the output. None gives the state line,
        // Loading reloads the same level and seconds, and any other scene ends the run.
        string escena = SceneManager.requested;
        if (escena == null)
        {
            return Estado();
        }
        SceneManager.requested = null;
        if (escena != "Loading")
        {
            Acabada = true;
            return "scene " + escena;
        }
        // Uses tiempoNivel rather than GlobalVars.tiempoPartida, so a retried level gets its full
        // time back.
        Cargar(GlobalVars.nivel, tiempoNivel);
        return "scene Loading" + Environment.NewLine + Estado();
    }

    public static string Estado()
    {
        string menu = string.Join(",", menus.Where(m => m.activeSelf).Select(m => m.name));
        // On success, the line adds the time and money texts, the saved moneyTotal and whether
        // next is enabled.
        if (ui.SuccessMenu.activeSelf)
        {
            menu += string.Format(" {0} {1} total {2} next {3}", ui.TiempoSuccessText.text, ui.DineroSuccessText.text,
                PlayerPrefs.GetInt("moneyTotal"), ui.next.enabled ? "on" : "off");
        }
        // A camera is listed only while both it and its parent vehicle are active.
        string camara = string.Join(",", camaras.Where(c => c.activeSelf && c.transform.parent.gameObject.activeSelf).Select(c => c.name));
        // The wheels turn about the axle that rotacion_reloj sets with y = -270.
        var arriba = ruedas.ruedaTD.transform.localRotation * new Vector3(0, 1, 0);
        // The wheel angle is atan2(x, y) of the turned up vector, in degrees from -180 to 180, so
        // a forward turn of 36 degrees reads 36.0 and the same turn back reads -36.0. A bar colour
        // that is neither red nor white, such as the default all-zero Color, reads unset.
        return string.Format(Invariante, "time {0} {1} | menu {2} | camera {3} | wheel {4:0.0} | car steer {5:0.0} torque {6:0.0} gear {7} pitch {8:0.00}",
            ui.timeBar.text, ui.timeBar.color.Equals(Color.red) ? "red" : ui.timeBar.color.Equals(Color.white) ? "white" : "unset", menu == "" ? "none" : menu,
            camara == "" ? "none" : camara, Math.Atan2(arriba.x, arriba.y) * 180 / Math.PI,
            coche.FrontLeftWheel.steerAngle, coche.FrontLeftWheel.motorTorque, coche.CurrentGear, coche.GetComponent<AudioSource>().pitch);
    }

    /// <summary>One frame: the physics step while time runs, then Update.</summary>
    static void Frame()
    {
        // With timeScale 0, as when paused, no FixedUpdate or stay runs, but Update still runs
        // with deltaTime 0, so Escape and taps still reach the scripts.
        if (Time.timeScale > 0)
        {
            // The physics step always gets the full 0.02 s, whatever the time scale.
            Time.deltaTime = Paso;
            Llamar("FixedUpdate");
            if (dentro != null && vehiculo.activeSelf)
            {
                vehiculo.SendMessage("OnTriggerStay", dentro);
            }
        }
        Time.deltaTime = Paso * Time.timeScale;
        Llamar("Update");
    }

    /// <summary>Awake and then Start for each object active for the first time.</summary>
    static void Arrancar()
    {
        // Walks a copy of the list, so objects made during Awake or Start wait for the next call.
        // Each object's Start follows its own Awake before the next object's Awake.
        foreach (var o in GameObject.all.ToArray())
        {
            if (o.activeSelf && arrancados.Add(o))
            {
                o.SendMessage("Awake");
                o.SendMessage("Start");
            }
        }
    }

    static void Llamar(string metodo)
    {
        // Starting newly active objects first means an object activated in the last frame gets
        // Awake and Start before this method.
        Arrancar();
        foreach (var o in GameObject.all.ToArray())
        {
            // Activity is read at each object's turn, so an object deactivated earlier in the same
            // pass misses the call.
            if (o.activeSelf)
            {
                o.SendMessage(metodo);
            }
        }
    }

    /// <summary>
    /// The GameObject constructor registers the object in GameObject.all, so everything made here
    /// takes part in frames until the next Cargar.
    /// </summary>
    static GameObject Objeto(string nombre, bool activo = true)
    {
        var o = new GameObject(nombre);
        o.SetActive(activo);
        return o;
    }

    static T Nuevo<T>(string nombre) where T : Component, new()
    {
        return Objeto(nombre).AddComponent<T>();
    }

    static GameObject[] Camaras(string nombre, GameObject vehiculo)
    {
        // Three inactive cameras per set, named with 0, 1 and 2 (CE0 to CE2, for example), each a
        // child of its vehicle and listed in camaras.
        var set = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            set[i] = Objeto(nombre + i, false);
            set[i].transform.parent = vehiculo.transform;
            camaras.Add(set[i]);
        }
        return set;
    }
}
