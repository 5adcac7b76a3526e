// Sustituto simple del motor Unity, no el motor: solo lo que llaman src/ y el host de ejemplo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class GameObject { public bool activeSelf = true; public void SetActive(bool valor) { activeSelf = valor; } }

    public class Transform {
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localPosition;
    }

    public class Component {
        public GameObject gameObject = new GameObject();
        public Transform transform = new Transform();
    }

    public class MonoBehaviour : Component {
        const BindingFlags METODOS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        List<(string nombre, IEnumerator rutina, float hasta)> corrutinas = new List<(string, IEnumerator, float)>();
        float reloj;

        // El host llama así a Start y Update.
        public void SendMessage(string metodo) { GetType().GetMethod(metodo, METODOS).Invoke(this, null); }

        public void StartCoroutine(string metodo) { Seguir(metodo, (IEnumerator)GetType().GetMethod(metodo, METODOS).Invoke(this, null)); }

        public void StopCoroutine(string metodo) { corrutinas.RemoveAll(c => c.nombre == metodo); }

        // Hasta el siguiente yield: null espera un cuadro, WaitForSeconds sus segundos.
        void Seguir(string nombre, IEnumerator rutina) {
            if (rutina.MoveNext()) {
                corrutinas.Add((nombre, rutina, reloj + ((rutina.Current as WaitForSeconds)?.segundos ?? 0)));
            }
        }

        // El host la llama una vez por cuadro con el tiempo del cuadro.
        public void AvanzarCorrutinas(float tiempo) {
            reloj += tiempo;
            foreach (var c in corrutinas.FindAll(c => c.hasta < reloj)) {
                corrutinas.Remove(c);
                Seguir(c.nombre, c.rutina);
            }
        }
    }

    public class WaitForSeconds { internal float segundos; public WaitForSeconds(float segundos) { this.segundos = segundos; } }

    // Euler en grados gira sobre Z, luego X, luego Y.
    public struct Quaternion {
        System.Numerics.Quaternion q;
        public static Quaternion identity => new Quaternion { q = System.Numerics.Quaternion.Identity };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * RAD, x * RAD, z * RAD) };
        const float RAD = MathF.PI / 180;
        public override string ToString() => q.ToString();
    }

    public struct Vector2 { public float x; }

    public struct Vector3 {
        public float x;
        public static Vector3 zero => new Vector3();
    }

    public enum TouchPhase { Moved = 1, Stationary }

    public struct Touch { public TouchPhase phase; public Vector2 deltaPosition; }

    public class Gyroscope {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input {
        public static Gyroscope gyro = new Gyroscope();
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int indice) => touches[indice];
    }

    public enum StereoTargetEyeMask { None, Both = 3 }

    public class Camera : Component {
        public static Camera main;
        public static Camera[] allCameras;
        public bool enabled = true;
        public StereoTargetEyeMask stereoTargetEye;
        public void ResetAspect() { } // Sin renderizador no hay aspecto que restablecer.
    }

    public static class Debug { public static void Log(object mensaje) { Console.WriteLine(mensaje); } }

    public static class Application {
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene { public string name; }

    public static class SceneManager {
        static Scene activa;
        public static event Action<Scene> sceneLoaded;
        public static Scene GetActiveScene() => activa;

        public static void LoadScene(string nombre) {
            activa = new Scene { name = nombre };
            sceneLoaded?.Invoke(activa);
        }
    }
}

namespace UnityEngine.XR {
    // "" es ningún dispositivo; XR queda apagado hasta que el código ponga enabled.
    public static class XRSettings {
        public static bool enabled;
        public static string loadedDeviceName = "";
        public static void LoadDeviceByName(string nombre) { loadedDeviceName = nombre; enabled = false; }
    }
}

namespace UnityEngine.UI { public class Button : Component { } }

namespace UnityEngine.Video { public class VideoPlayer : Component { public bool isPlaying; } }

// Sustituto simple del servicio Unity Analytics, no el servicio: entrega cada evento a quien lo
// escuche (el host de ejemplo lo imprime); si nadie escucha, no está inicializado.
namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok, NotInitialized }

    public static class Analytics {
        public static Action<string, IDictionary<string, object>> recibido;

        public static AnalyticsResult CustomEvent(string evento, IDictionary<string, object> datos) {
            if (recibido == null) {
                return AnalyticsResult.NotInitialized;
            }
            recibido(evento, datos);
            return AnalyticsResult.Ok;
        }
    }
}
