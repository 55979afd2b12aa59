/*
 * Forwards every OnGUI pass to the Reporter cached from this GameObject.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    Reporter reporter;
    private void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }
    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
