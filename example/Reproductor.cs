// Host de ejemplo: hace la parte del reproductor de Unity y nada más; carga las escenas, pasa lo que
// el usuario hace (un comando por línea de la entrada) y corre los cuadros.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.XR;

public static class Reproductor {
    /// <summary>
    /// Each simulated frame is 1/60 s, so Cuadros(1.5f) runs about 90 frames. The count comes from
    /// summing floats, so it can be off by one.
    /// </summary>
    const float CUADRO = 1 / 60f;
    public static AppController app;
    public static Camera camara;
    public static VideoPlayer video;
    /// <summary>
    /// Set by the "video" and "fin" commands and by the tests. Cuadros reads it every frame to work
    /// out video.isPlaying.
    /// </summary>
    public static bool finVideo;

    /// <summary>
    /// The static constructor hooks Construir to sceneLoaded, so every LoadScene rebuilds the
    /// objects, including the one from Iniciar.
    /// </summary>
    static Reproductor() {
        SceneManager.sceneLoaded += Construir;
    }

    public static void Iniciar() {
        SceneManager.LoadScene("EntradaGTN");
    }

    // Cada escena tiene el rig con sus dos botones, la cámara principal y el panel oculto del video.
    static void Construir(Scene escena) {
        // Every load replaces app, camara and video with new objects. Coroutines still pending on
        // the previous app are dropped, because Cuadros only advances the current one.
        app = new AppController { btnVR = new Button(), btnNormal = new Button() };
        camara = new Camera { stereoTargetEye = StereoTargetEyeMask.Both };
        Camera.main = camara;
        Camera.allCameras = new[] { camara };
        video = new VideoPlayer();
        video.gameObject.SetActive(false);
        // Start runs through reflection as soon as the scene is built, before the first frame.
        app.SendMessage("Start");
    }

    // Los toques duran un cuadro.
    public static void Cuadros(float segundos) {
        for (float t = 0; t < segundos; t += CUADRO) {
            // The video counts as playing only while its panel is active and the end has not been
            // signalled. Setting finVideo is therefore how playback ends.
            video.isPlaying = video.gameObject.activeSelf && !finVideo;
            app.SendMessage("Update");
            app.AvanzarCorrutinas(CUADRO);
            // Touches are cleared after the first frame. A drag affects only one of the roughly 90
            // frames that follow a command.
            Input.touches = new Touch[0];
        }
    }

    static void Main() {
        var salir = false;
        // Quitting stops the read loop on its next check.
        Application.quitting += () => salir = true;
        // Without this listener, CustomEvent returns NotInitialized, and AppAnalytics only logs
        // the event.
        Analytics.recibido = (evento, datos) => Console.WriteLine("analytics: " + evento + " " + datos["etiqueta"]);
        Iniciar();
        string linea;
        while (!salir && (linea = Console.ReadLine()) != null) {
            // Repeated spaces are ignored. An empty line gives null here, so no case matches, but
            // frames still run and the status line is still printed.
            var p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (p.FirstOrDefault()) {
                case "escena": app.CambiarEscena(p[1]); break;
                case "vr": app.ModoVR(); break;
                case "normal": app.ModoNormal(); break;
                case "regresar": app.Regresar(); break;
                case "video": finVideo = false; app.ReproducirVideo(video); break;
                case "fin": finVideo = true; break;
                case "gyro": Input.gyro.attitude = Quaternion.Euler(float.Parse(p[1]), float.Parse(p[2]), float.Parse(p[3])); break;
                case "arrastrar":
                    // Each number becomes one touch. Zero gives Stationary; anything else gives
                    // Moved with that x delta. For example, "arrastrar 50 0" makes two touches.
                    Input.touches = p.Skip(1).Select(float.Parse).Select(dx => new Touch {
                        phase = dx == 0 ? TouchPhase.Stationary : TouchPhase.Moved, deltaPosition = new Vector2 { x = dx } }).ToArray();
                    break;
                // The continue skips the frames and the status line. The loop stops if Salir
                // raised quitting.
                case "salir": app.Salir(); continue;
            }
            // After each command, 1.5 s of frames run, then the scene, history, XR flag, visible
            // button, video panel and rotation are printed.
            Cuadros(1.5f);
            Console.WriteLine(SceneManager.GetActiveScene().name + " escenas:[" + string.Join(",", AppController.escenas.ToArray()) +
                "] xr:" + XRSettings.enabled + " boton:" + (app.btnVR.gameObject.activeSelf ? "VR" : "Normal") +
                " video:" + video.gameObject.activeSelf + " rotacion:" + app.transform.localRotation);
        }
    }
}
