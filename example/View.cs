// A plain text view of the screen, on request: the interface's texts, sprites and counters, the minimap's
// view, and the animals and targets around the hunter with their distance and bearing.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class View
{
    public static void Print()
    {
        foreach (string line in Lines()) Host.Output(line);
    }

    /// <summary>
    /// The lines come in this order: the scene and time, the interface tree of every live root, the
    /// hunter, the minimap, then the animals nearest first. If no active "Capsule" exists, the list
    /// stops after the interface tree.
    /// </summary>
    public static List<string> Lines()
    {
        var lines = new List<string>();
        lines.Add("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "  t=" + F(Time.time) + "s");
        // ToList gives a separate list to iterate over.
        foreach (GameObject root in Host.Live.ToList()) Walk(root, lines);
        GameObject hunter = GameObject.Find("Capsule");
        if (hunter == null) return lines;
        // The hunter's first child is the eye. It must carry a Camera, and its x rotation gives
        // the pitch: eulerAngles.x 350 becomes -10 after Signed, printed as pitch 10, looking up.
        Transform eye = hunter.transform.GetChild(0);
        MoveScript move = hunter.GetComponent<MoveScript>();
        lines.Add("hunter at " + P(hunter.transform.position) + " heading " + F(hunter.transform.eulerAngles.y) + " pitch " + F(-Signed(eye.eulerAngles.x))
            + " fov " + F(eye.GetComponent<Camera>().fieldOfView) + (move != null && move.IsDead ? "  KNOCKED DOWN" : ""));
        GameObject map = GameObject.Find("MiniMapCamera");
        if (map != null)
        {
            MiniMapCamera mini = map.GetComponent<MiniMapCamera>();
            // The width is twice orthographicSize, which is half the view's vertical size.
            // ENLARGED is shown when the minimap canvas sorts above the interface canvas.
            lines.Add("minimap centre (" + F(map.transform.position.x) + ", " + F(map.transform.position.z) + ") width "
                + F(map.GetComponent<Camera>().orthographicSize * 2) + (mini.canvas.sortingOrder > mini.interfaceCanvas.sortingOrder ? "  ENLARGED" : ""));
        }
        var seen = new List<(float, string)>();
        foreach (GameObject root in Host.Live.ToList())
        {
            // Every script implementing IAnimalMove on a live root or its children is listed.
            // GetComponentsInChildren skips inactive objects by default.
            foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>())
            {
                IAnimalMove animal = script as IAnimalMove;
                if (animal == null) continue;
                Vector3 to = script.transform.position - eye.position;
                // The bearing is relative to the hunter's heading. An animal at world yaw 30 with
                // the hunter heading 350 gives 30 - 350 = -320, and Signed makes that 40, to the
                // right.
                float bearing = Signed(Quaternion.LookRotation(new Vector3(to.x, 0, to.z)).eulerAngles.y - hunter.transform.eulerAngles.y);
                // Elevation is measured from the eye: 1.7 m below at 10 m across gives about -9.6
                // degrees.
                float elevation = Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg;
                seen.Add((to.magnitude, "  " + script.name + (animal.isDead() ? " (dead)" : "") + "  " + F(to.magnitude) + " m  bearing "
                    + F(bearing) + "  elevation " + F(elevation)));
            }
        }
        lines.Add("around the hunter (" + seen.Count + "):");
        // Sorted by distance, nearest first.
        lines.AddRange(seen.OrderBy(s => s.Item1).Select(s => s.Item2));
        return lines;
    }

    static void Walk(GameObject g, List<string> lines)
    {
        // An inactive object and its whole subtree are skipped.
        if (!g.activeInHierarchy) return;
        Text text = g.GetComponent<Text>();
        if (text != null) lines.Add("text   " + g.name + ": " + text.text);
        Button button = g.GetComponent<Button>();
        if (button != null) lines.Add("button " + g.name + (button.image != null && button.image.sprite != null ? " [" + button.image.sprite.name + "]" : ""));
        Toggle toggle = g.GetComponent<Toggle>();
        if (toggle != null) lines.Add("toggle " + g.name + (toggle.isOn ? " [on]" : " [off]"));
        Slider slider = g.GetComponent<Slider>();
        if (slider != null) lines.Add("slider " + g.name + ": " + F(slider.value) + " of " + F(slider.minValue) + ".." + F(slider.maxValue));
        Image image = g.GetComponent<Image>();
        // An image is listed only when it is not a button's (the button line already shows its
        // sprite) and only when it has a sprite with a non-empty name.
        if (image != null && button == null && image.sprite != null && image.sprite.name != "") lines.Add("image  " + g.name + " [" + image.sprite.name + "]");
        Renderer renderer = g.GetComponent<Renderer>();
        // Only textures scrolled away from a zero offset are listed.
        if (renderer != null && renderer.material != null && renderer.material.mainTextureOffset != Vector2.zero)
            lines.Add("scroll " + g.name + ": " + P(renderer.material.mainTextureOffset));
        // The single-digit material names of active, childless, rendered children are joined in
        // child order. Tens "0" and ones "7" print as "count Geese: 07".
        string digits = "";
        for (int i = 0; i < g.transform.childCount; i++)
        {
            GameObject child = g.transform.GetChild(i).gameObject;
            Renderer digit = child.GetComponent<Renderer>();
            if (child.activeInHierarchy && child.transform.childCount == 0 && digit != null && digit.material != null
                && digit.material.name.Length == 1 && char.IsDigit(digit.material.name[0]))
            {
                digits += digit.material.name;
            }
        }
        if (digits != "") lines.Add("count  " + g.name + ": " + digits);
        // The walk is depth-first: a parent's lines come before its children's.
        for (int i = 0; i < g.transform.childCount; i++) Walk(g.transform.GetChild(i).gameObject, lines);
    }

    static float Signed(float angle)
    {
        // Folds an angle into -180..180: 350 gives -10, -200 gives 160, and 180 stays.
        angle %= 360;
        return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
    }

    /// <summary>
    /// At most one decimal, with a dot in any locale: 12.345 gives "12.3", and 3 gives "3".
    /// </summary>
    static string F(float value) => value.ToString("0.#", CultureInfo.InvariantCulture);

    static string P(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
}
