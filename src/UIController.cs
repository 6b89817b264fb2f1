/*
 * Runs one level's timer and its pause, game-over and success screens. Each FixedUpdate checks for
 * Escape, then ends the level as lost when the shared time runs out or as won when the static
 * Terminado flag is set; otherwise it counts the time down and redraws the mm:ss label. Each end
 * screen freezes play by setting Time.timeScale to 0. The timeScale checks in FixedUpdate then
 * keep the end handlers from firing again. The button handlers set timeScale back to 1 before
 * resuming or loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public GameObject PauseMenu;
    public GameObject GameOverMenu;
    public GameObject SuccessMenu;
    public GameObject InstruccionesMenu;
    public Image next;
    public Text DineroSuccessText;
    public Text timeBar;
    public Text TiempoSuccessText;
    public AudioSource audio_gameover;
    /// <summary>
    /// Static, so it outlives scene loads; Start resets it along with contadorTrigger.
    /// </summary>
    public static bool Terminado = false;
    public static bool camionActivado;
    public static int contadorTrigger;


    private float tiempoTranscurrido;
    private AudioSource sonido;
    private AudioSource player;

    void Awake()
    {
        // Cargamos el audio en awake para que no haya delay al cargar el mapa.
        sonido = GameObject.FindGameObjectWithTag("tiene_sonido").GetComponent<AudioSource>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();
        // Reset before any Start, as CamerasController's Start reads it to pick its cameras.
        camionActivado = false;

    }

    // Use this for initialization
    void Start()
    {
        tiempoTranscurrido = 0;
        contadorTrigger = 0;
        Terminado = false;
        if (GlobalVars.sound)
        {
            player.Play();
        }
        else
        {
            player.Stop();
        }
    }

    private void FixedUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            SetPause();
        }

        // Game over is tested first, so if time reaches zero on the same step that Terminado is
        // set, the level counts as lost.
        if (GlobalVars.tiempoPartida <= 0.0 && Time.timeScale == 1f)
        {
            timeBar.text = "00:00";
            SetGameOver();
        }
        else if (Terminado && Time.timeScale == 1f)
        {
            setSuccess();
        }
        else
        {

            // Cambiar color del Timer a rojo cuando queden x segundos
            if (GlobalVars.tiempoPartida < 15)
            {
                timeBar.color = Color.red;
            }

            if (GlobalVars.tiempoPartida >= 15)
            {
                timeBar.color = Color.white;
            }

            if (GlobalVars.tiempoPartida > 0)
            {
                GlobalVars.tiempoPartida -= Time.deltaTime;
                tiempoTranscurrido = tiempoTranscurrido + Time.deltaTime;
                // Example: 75.4 seconds left gives minutos 1 and segundos 15, shown as "01:15".
                float minutos = Mathf.Floor(GlobalVars.tiempoPartida / 60);
                float segundos = Mathf.Floor(GlobalVars.tiempoPartida % 60);
                timeBar.text = string.Format("{0:00}:{1:00}", minutos, segundos);
            }
        }
    }
    
    public void SetGameOver()
    {
        timeBar.text = "00:00";
        GameOverMenu.SetActive(true);
        
        // The label is written both before and after the freeze, and both writes are "00:00".
        Time.timeScale = 0f;
        timeBar.text = "00:00";
        // Detenemos los sonidos que hubiera para que no se escuchen en la siguiente escena
        player.Stop();
        if (PlayerPrefs.GetInt("sound", 1) == 1) {
            audio_gameover.Play();
        }


    }

    public void SetPause()
    {
        PauseMenu.SetActive(true);

        Time.timeScale = 0f;
        // Detenemos los sonidos que hubiera para que no se escuchen en la siguiente escena
        sonido.Stop();
        player.Stop();
    }

    public void setSuccess()
    {
        SuccessMenu.SetActive(true);
        Time.timeScale = 0f;
        // tiempoTranscurrido only grows on steps where the countdown ran, so paused time is not
        // counted.
        float minutos = Mathf.Floor(tiempoTranscurrido / 60);
        float segundos = Mathf.Floor(tiempoTranscurrido % 60);
        TiempoSuccessText.text = string.Format("{0:00}:{1:00}", minutos, segundos);

        DineroSuccessText.text = "150";

        //Actualizar el dinero total con el valor sumado al get
        int dineroActual = PlayerPrefs.GetInt("moneyTotal");
        int dineroMision = 150;

        // 150 is added each time setSuccess runs, and a missing "moneyTotal" key reads as 0.
        PlayerPrefs.SetInt("moneyTotal", dineroActual + dineroMision);

        // With no stored "modo" the default of 1 applies, so the next button stays hidden unless
        // another mode was saved.
        if (GlobalVars.nivel == 4 || PlayerPrefs.GetInt("modo", 1) == 1)
        {
            next.enabled = false;
        }
        else{
            next.enabled = true;

        }
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        PauseMenu.SetActive(false);
        // The sound setting is read from PlayerPrefs here, while Start reads GlobalVars.sound.
        if (PlayerPrefs.GetInt("sound", 1) == 1) {
            player.Play();
            sonido.Play();
        }


    }

    public void Retry()
    {
        Time.timeScale = 1f;
        SceneManager.LoadSceneAsync("Loading");
    }

    public void Exit()
    {
        Time.timeScale = 1f;
        SceneManager.LoadSceneAsync("Inicio");
    }

    public void next_level()
    {
        Time.timeScale = 1f;
        // Level 6 returns to mission select. Any other level is incremented and the Loading scene
        // is loaded, so Loading must read GlobalVars.nivel.
        if (GlobalVars.nivel == 6)
        {
            SceneManager.LoadSceneAsync("SeleccionMisiones");
        }
        else
        {
            GlobalVars.nivel++;

            SceneManager.LoadSceneAsync("Loading");
        }


    }
}
