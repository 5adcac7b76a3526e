using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Envía los eventos de navegación de la app al servicio de analíticas.
/// </summary>
public static class AppAnalytics {

    /// <summary>
    /// Envía el evento con su etiqueta; si el servicio no lo acepta se deja en el log.
    /// </summary>
    public static void enviar_evento(MonoBehaviour objeto, string evento, string etiqueta) {
        var resultado = Analytics.CustomEvent(evento, new Dictionary<string, object> { { "etiqueta", etiqueta } });
        if (resultado != AnalyticsResult.Ok) {
            Debug.Log("Evento no enviado: " + evento + " (" + resultado + ")");
        }
    }
}
