/*
 * Static debug switches, all copied from one false flag; while PROFILER is set, each GUI pass
 * calls Profiler.Manage.
 */
using UnityEngine;

public class DEBUG : MonoBehaviour {

    static bool debug = false;
	public static bool LAUNCH = debug;
	public static bool SIMULATE = debug;
	public static bool SCRATCHING = debug;
	public static bool TRACKING = debug;
	public static bool PROFILER = debug;

    void OnGUI() {
        if(DEBUG.PROFILER) {
			Profiler.Manage();
		}
    }
}
