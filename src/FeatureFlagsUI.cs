/*
 * Draws a full-screen Unity IMGUI overlay for viewing and editing the fields of
 * GameFeatures.Instance at runtime through reflection, and for saving or loading them as named
 * presets. Toggle, or a one-second press on the hotspot checked by CheckForMouseHotspot, creates
 * the single component; Start takes a transition lock, and Close releases it and destroys the
 * object. Each OnGUI pass walks the config's fields with ShowFieldsForObject and DoFields, groups
 * them by name prefix through ShouldShowCategory, and draws a type-specific editor with
 * ShowValueEditField. An edited value is written back at once and saved under "DEFAULT". Scroll
 * position, category visibility, float step sizes and text-edit state live in static fields, so
 * they survive closing and reopening the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class FeatureFlagsUI : MonoBehaviour {
    /// <summary>
    /// Seconds the mouse button must stay down over pressArea before CheckForMouseHotspot toggles
    /// the panel.
    /// </summary>
    private const float SECS_REQUIRED_TO_PRESS = 1f;
    private static bool complex = false;
    private static Texture2D bgTexture = null;
    private static Vector2 scrollViewPos;
    /// <summary>
    /// Time held so far. It is reset only on release or after a toggle, so sliding off the hotspot
    /// and back while still pressed keeps the count.
    /// </summary>
    private static float secsPressed = 0f;

    /// <summary>
    /// The open panel, or null; Toggle uses it to choose between opening and closing, and Close
    /// clears it.
    /// </summary>
    private static FeatureFlagsUI instance = null;
    private Transition.Lock uiLock;
    /// <summary>
    /// Set by Close so that OnGUI calls arriving before the deferred Destroy takes effect draw
    /// nothing.
    /// </summary>
    private bool closed = false;

    public static FeatureFlagsUI Create() {
        var go = new GameObject("FeatureFlagsUI");
        instance = go.AddComponent<FeatureFlagsUI>();
        return instance;
    }

    /// <summary>
    /// Returns true only when a new panel was created. If the console has a password entry that is
    /// not yet accepted, the console is shown instead and nothing opens.
    /// </summary>
    public static bool Toggle() {
        if (instance) {
            instance.Close();
            return false;
        }

        if (JBConsole.instance) {
            var pwd = JBConsole.instance.GetComponent<JBPasswordEntry>();
            if (pwd && !pwd.Accepted) {
                JBConsole.instance.Visible = true;
                return false;
            }
        }

        Create();

        return true;
    }

    private void Start() {
        uiLock = Transition.Show(TransitionType.QuickLoad);
    }

    private void Close() {
        if (uiLock != null) {
            uiLock.Release();
            uiLock = null;
        }

        // Undoes the TouchControlsEnabled = false that every OnGUI pass applies while the panel is
        // up.
        RootUI.Instance.TouchControlsEnabled = true;
        closed = true;

        instance = null;
        Destroy(gameObject);
    }

    public void OnGUI() {
        if (closed) {
            return;
        }
        // Repeated on every GUI event so that touch input stays off for as long as the panel is
        // drawn.
        RootUI.Instance.TouchControlsEnabled = false;

        // One shared 1x1 texture, 90% opaque black, created on the first draw and kept in a static
        // for later panels.
        if (bgTexture == null) {
            bgTexture = new Texture2D(1, 1);
            bgTexture.SetPixel(0, 0, new Color(0, 0, 0, 0.9f));
            bgTexture.Apply();

        }

        GUIStyle bgStyle = new GUIStyle();
        bgStyle.normal.background = bgTexture;

        // These widths are set on the current GUI.skin itself, so later scroll views drawn with
        // that skin also use them.
        GUI.skin.verticalScrollbar.fixedWidth = 60;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 60;
        scrollViewPos = GUILayout.BeginScrollView(scrollViewPos, bgStyle );

        int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;
        if (GUILayout.Button("Close", GUILayout.Height(optionsSize))) {

            Close();
            return;
        }

        FeatureFlagEditor(optionsSize);


        string[] stringsToDisplay = new string[] { "SAVE", "A", "B", "C" };
        // The grid is given 0 as its selection each frame, so it returns non-zero only in the
        // event where A, B or C is clicked, and clicking SAVE does nothing. For example, clicking
        // B gives 2 and saves preset "B".
        int selected = GUILayout.SelectionGrid(0, stringsToDisplay, 4, GUILayout.Height(optionsSize));
        if (selected != 0) { 
            string presetName = null;
            if (selected > 0) {
                presetName = stringsToDisplay[selected];
            } 
            GameFeatures.Save(presetName);
            saveInfo = "Saved Preset " + stringsToDisplay[selected];
        }

        GUILayout.Space(optionsSize);

        string[] loadStringsToDisplay = new string[] { "LOAD", "A", "B", "C" };
        // This row follows the same one-shot pattern as the save row. Load reports false when the
        // named preset is missing, and the status label says so.
        int loadSelected = GUILayout.SelectionGrid(0, loadStringsToDisplay, 4, GUILayout.Height(optionsSize));
        if (loadSelected != 0) {
            bool worked = GameFeatures.Load(loadSelected > 0 ? loadStringsToDisplay[loadSelected] : null);
            if (worked) {
                saveInfo = "Loaded Preset " + loadStringsToDisplay[loadSelected];
            } else { 
                saveInfo = "Preset " + loadStringsToDisplay[loadSelected] + " does not exist";
            }
          
        }

        GUILayout.EndScrollView();

        if (GUI.Button(new Rect(Screen.width - 120, 10, 100, 70), "Scroll Up")) {
            scrollViewPos.y -= 100;
        }
        if (GUI.Button(new Rect(Screen.width - 120, 90, 100, 70), "Scroll Down")) {

            scrollViewPos.y += 100;
        }
        // Close has already scheduled destruction here, and the closed flag stops later GUI events
        // from drawing.
        if (GUI.Button(new Rect(Screen.width - 120, 180, 100, 70), "Close")) {
            Close();
        }

    }


    /// <summary>
    /// Status text drawn under the editor. Because it is static, the last save or load message is
    /// still shown when the panel is reopened.
    /// </summary>
    private static string saveInfo = "PRESETS";
    /// <summary>
    /// Only the 80x80 size is fixed; the position is recomputed from the screen size on every
    /// press.
    /// </summary>
    private static Rect pressArea = new Rect(0, 0, 80, 80);
    private static string loadInfo = string.Empty;
    /// <summary>
    /// Draws every config field and writes edits straight into GameFeatures.Instance, saving to
    /// "DEFAULT" after any change. RESET deletes that save and swaps in a fresh GameFeatureConfig.
    /// </summary>
    public static void FeatureFlagEditor(int optionsSize) {
        GUIStyle style = new GUIStyle();
        style.fontSize = optionsSize;
        style.fontStyle = FontStyle.Bold;
        style.normal.textColor = Color.yellow;

        if (!string.IsNullOrEmpty(loadInfo)) {
            GUILayout.Label(loadInfo, style);
            GUILayout.Space(optionsSize);

        }


        GUIStyle categoryStyle = new GUIStyle();
        categoryStyle.fontSize = optionsSize;
        categoryStyle.fontStyle = FontStyle.Bold;
        categoryStyle.normal.textColor = Color.cyan;

		bool didEdit = ShowFieldsForObject(GameFeatures.Instance, style, categoryStyle);
		if (didEdit) {
			GameFeatures.Save("DEFAULT");
		}

        GUILayout.Space(optionsSize);
        if (GUILayout.Button("RESET", GUILayout.Height(optionsSize))) {
            GameFeatures.Delete("DEFAULT");
            GameFeatures.SetInstance(new GameFeatureConfig());
        }
        GUILayout.Label(saveInfo, style);


    }

    public static void CheckForMouseHotspot() {
        if (Input.GetMouseButton(0)) {
            // Input.mousePosition has its origin at the bottom left, so with y at Screen.height -
            // 80 the square covers the top 80 pixels at the right edge.
            pressArea.y = Screen.height - pressArea.height;
            pressArea.x = Screen.width - pressArea.width;
            if (pressArea.Contains(Input.mousePosition)) {
                secsPressed += Time.deltaTime;
                if (secsPressed >= SECS_REQUIRED_TO_PRESS) {
                    Toggle();
                    secsPressed = 0f;
                }
            }
        } else { 
            secsPressed = 0f;
        }

    }
    /// <summary>
    /// Walks from the runtime type up through each base type and hands each level's own declared
    /// fields to DoFields separately, so fields are sorted and grouped per class level. Returns
    /// false for null.
    /// </summary>
    private static bool ShowFieldsForObject(object obj, GUIStyle style, GUIStyle categoryStyle) {
        if (obj == null) {
            return false;
        }
        bool didEdit = false;

        Type theType = obj.GetType();
		var t = theType;
		while (t != null) {
	        List<FieldInfo> allFields = new List<FieldInfo>( t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) );
			if (allFields.Count > 0) {
		        bool didEditThisClass = DoFields(obj, allFields,style,categoryStyle);
		        // DoFields has already run before this combine, so every level is drawn even after
		        // an earlier level reported an edit.
		        didEdit = didEdit ? true : didEditThisClass;
			}
			t = t.BaseType;
		}
        return didEdit;
    }

	private static bool DoFields(object obj, List<FieldInfo> allFields, GUIStyle style, GUIStyle catStyle) {
        // The list is reset per class level, so the duplicate check in ShouldShowCategory covers
        // only one DoFields call, and a prefix used in two levels gets a toggle in each.
        catsThisFrame = new List<string>();
        int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;
        bool didEdit = false;

        allFields.Sort(delegate(FieldInfo a, FieldInfo b) {
            string aName = a.Name;
            string bName = b.Name;
            return String.Compare(aName,bName);
        });
		foreach (FieldInfo fi in allFields) {
			// Fields whose names start with an underscore are never shown.
			if (!fi.Name.StartsWith("_")) {
                var fieldValue = fi.GetValue(obj);
			    string name = fi.Name; 
                // sanity check for things that dont follow the Foo_bar pattern
                if (!name.Contains("_")) { 
                    foreach (var c in name) { 
                        if (Char.IsUpper(c)) { 
                            int idx = name.IndexOf(c);
                            // don't run off the ends
                            if (idx != 0 && idx != name.Length - 1) { 
                                name = name.Substring(0, idx) + "_" + name.Substring(idx); 
                            }
                        }
                    }
                    
                }
                
                // figure out the category string
                if (name.Contains("_")) { 
                    string catString = name.Substring(0, name.IndexOf('_')).ToUpper();

                    // don't even think about showing it if the category is hidden
                    if (ShouldShowCategory(catString, optionsSize, catStyle)) { 
                        // A non-null result that differs by Equals is written back, and boxed
                        // ints, floats and strings compare by value. Null field values match no
                        // type test in ShowValueEditField, come back null and are never written.
                        object newValue = ShowValueEditField(fieldValue, fi.Name, style);
                        if (newValue != null && !newValue.Equals(fieldValue)) {
                            didEdit = true;
                            fi.SetValue(obj,newValue);
                        }
                    }
                }
                else {
                    // Names that still have no underscore, such as all-lowercase ones, are always
                    // shown without a category toggle.
                    object newValue = ShowValueEditField(fieldValue, fi.Name, style);
                    if (newValue != null && !newValue.Equals(fieldValue)) {
                        didEdit = true;
                        fi.SetValue(obj,newValue);
                    }
                }
            } 
		}
        return didEdit;
	}

    /// <summary>
    /// Holds each category's show state across frames and panels; a new category starts hidden.
    /// </summary>
    private static Dictionary<string, bool> categories;
    /// <summary>
    /// Categories already given a toggle in the current DoFields call. It must be non-null before
    /// ShouldShowCategory runs, and DoFields sets it.
    /// </summary>
    private static List<string> catsThisFrame;
    /// <summary>
    /// Draws one toggle per category and returns whether its fields should be drawn. When a
    /// category repeats within the same call, the stored state is returned and no second toggle is
    /// drawn.
    /// </summary>
    private static bool ShouldShowCategory(string catString, float height, GUIStyle style) {
        if (categories == null) { 
            categories = new Dictionary<string, bool>();
        }

        // no duplicate categories
        if (catsThisFrame.Contains(catString)) { 
            return categories[catString];
        }
        // dont show the same category twice.
        catsThisFrame.Add(catString);

        bool show = false;

        if (categories.ContainsKey(catString)) { 
            show = categories[catString];
        }
        else { 
            categories[catString] = show;
        }

        GUILayout.Space(height);
        string actionString = "Show " + catString + " Options        ";
        if (show) { 
            actionString = "Hide " + catString + " Options        ";
        }
        show = GUILayout.Toggle(show, actionString, style, GUILayout.Height(height));
        GUILayout.Space(height);
        
        categories[catString] = show;
        return show;
    
    }

    private static string editingField = null;
    private static string editingFieldValue = null;
    private static Dictionary<string, int> nameToBase = new Dictionary<string, int>();
    /// <summary>
    /// Returns the value the user produced for one field, or the input unchanged when nothing was
    /// pressed or the type is not handled. Lists are edited in place and returned as the same
    /// object, so DoFields sees no change for them.
    /// </summary>
    private static object ShowValueEditField(object fieldValue, string fieldName, GUIStyle style) {
        // Re sizes controls for touch screens
        int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;

        GUILayout.Space(optionsSize);
        GUILayout.Label(fieldName + ":", style);

        if (fieldValue is Int32) {
            string[] stringsToDisplay = new string[] { fieldValue + string.Empty, "-5", "-1", "+1", "+5"};
            // Cell 0 shows the current value and, being the passed selection, changes nothing. For
            // example, 7 with "+5" gives 12, and a click in the second row adds to that.
            int selected = GUILayout.SelectionGrid(0, stringsToDisplay, 5, GUILayout.Height(optionsSize));
            int toReturn = (int)(fieldValue);
           if (selected == 1) {
                    toReturn -= 5;
            }
            else if (selected == 2) {
                    toReturn -= 1;
            }
            else if (selected == 3) {
                    toReturn += 1;
            }
            else if (selected == 4) {
                    toReturn += 5;
            }
            // second edit row
            string[] stringsToDisplay2 = new string[] { "Adjust", "-100", "-10", "+10", "+100"};
            selected = GUILayout.SelectionGrid(0, stringsToDisplay2, 5, GUILayout.Height(optionsSize));
            if (selected == 1) {
                    toReturn -= 100;
            }
            else if (selected == 2) {
                    toReturn -= 10;
            }
            else if (selected == 3) {
                    toReturn += 10;
            }
            else if (selected == 4) {
                    toReturn += 100;
            }
            return toReturn;
        } 
        else if (fieldValue is float) {
            // if its small, small numbers etc
            // if big, big numbers

            float f = (float)fieldValue;
            float toReturn = f;

            // Only one float at a time, keyed by field name, shows a text field, and text that
            // does not parse leaves the value as it was.
            if (editingField == fieldName) { 
                GUILayout.BeginHorizontal();
                editingFieldValue = GUILayout.TextField(editingFieldValue);
                float newValue = 0f;
                if (float.TryParse(editingFieldValue, out newValue)) { 
                    toReturn = newValue;
                }
                if (GUILayout.Button("Done")) {
                    editingField = null;
                }
                GUILayout.EndHorizontal();
            }

            int theBase = 0;
            // Step sizes come from the rounded log10 of the value, or from 0 when the value is
            // near zero. They are cached by name so they stay fixed while the value changes. For
            // example, 250 gives base 2: the first row steps by 1 and 10, the second by 100 and
            // 1000; 0 gives 0.01, 0.1, 1 and 10.
            if (!nameToBase.TryGetValue(fieldName, out theBase)) { 
                  theBase = Mathf.RoundToInt(Mathf.Log10(Mathf.Abs(f) > Mathf.Epsilon ? Mathf.Abs(f) : 1)); 
                  nameToBase.Add(fieldName, theBase);
            }

            float numA = Mathf.Pow(10, theBase-2);
            float numB = Mathf.Pow(10, theBase-1);
            float numC = Mathf.Pow(10, theBase);
            float numD = Mathf.Pow(10, theBase+1);
                

            string[] stringsToDisplay = new string[] { fieldValue + string.Empty, 
                   "-"+numB, 
                   "-"+numA, 
                   "+"+numA, 
                   "+"+numB,
                   "Adjust",
                   "-"+numD,
                   "-"+numC,
                   "+"+numC,
                   "+"+numD};

            // Matches the grid cells one for one; the value cell and Adjust add 0. Ten cells at
            // five per row make two rows, hence the doubled height below.
            float[] nums = new float[] { 0,   -numB, -numA,  numA, numB,   0, -numD, -numC, numC, numD};


            int selected = GUILayout.SelectionGrid(0, stringsToDisplay, 5, GUILayout.Height(optionsSize*2)); 

            // Adjust opens the text field seeded with the round-trip form of the value and drops
            // the cached base, so the steps are recomputed from the value on the next draw.
            if (selected == 5) {
                editingField = fieldName;
                editingFieldValue = toReturn.ToString("R");
                nameToBase.Remove(fieldName);
            }
            toReturn += nums[selected];
           
            return toReturn;
        }
        else if (fieldValue is bool) {
            int selection = 0;
           if ((bool)fieldValue) {
                selection = 1;
           }
            string[] stringsToDisplay = new string[] { "OFF", "ON"};
            int selected = GUILayout.SelectionGrid(selection, stringsToDisplay, 2, GUILayout.Height(optionsSize));

            return (selected == 1);
        } 
        else if (fieldValue is string) {
            if (fieldValue == null) { 
                fieldValue = string.Empty;
            }
            var s = GUILayout.TextField((string)fieldValue + string.Empty, GUILayout.Height(optionsSize));
            return s;
        }
        else if (fieldValue is Enum) {
            Array theArray= Enum.GetValues(fieldValue.GetType());
            var stringsToDisplay = new string[theArray.Length];
            
            int index = 0;
            for (int i = 0; i<theArray.Length; i++) {
                        stringsToDisplay.SetValue(theArray.GetValue(i)+string.Empty, i);
                        if (theArray.GetValue(i).ToString() == fieldValue.ToString()) { 
                            index = i;
                        }
            }
            
            int pergrid = 2;
            if (theArray.Length < 2) {
                pergrid = theArray.Length;
            }
            
            int length = theArray.Length;
            // Rounds up to rows of two, and the grid height grows with them; for example, 5 values
            // give 3 rows.
            int numOptionRows = 0;
            while(length > 0) {
                length -= 2;
                numOptionRows++;
            }
            int selected = GUILayout.SelectionGrid(index, stringsToDisplay, pergrid, GUILayout.Height(optionsSize*numOptionRows));

            if (selected != index) {
                return theArray.GetValue(selected);
            }
            return fieldValue;

        } 
       else if (fieldValue is System.Collections.IList) {
            // arrays
            var l = fieldValue as System.Collections.IList;

            GUILayout.Label(l.Count + " entries", style);
            GUILayout.Space(optionsSize);
            // Arrays report a fixed size, so they get no Add or Remove buttons and only their
            // elements can be edited.
            if (!l.IsFixedSize && GUILayout.Button("Add Entry", style)) {
                // A default of the element type is added; non-generic lists get a boxed int.
                Type listType = l.GetType();
                // Generic lists of value types get that type's default, generic lists of reference
                // types get null, and non-generic lists get a boxed 0.
                object entry = 0;
                if (listType.IsGenericType) {
                    Type elemType = listType.GetGenericArguments()[0];
                    entry = elemType.IsValueType ? Activator.CreateInstance(elemType) : null;
                }
                l.Add(entry);
            }

            GUILayout.Space(optionsSize);

            if (!l.IsFixedSize && l.Count > 0 && GUILayout.Button("Remove Entry", style)) {
                l.RemoveAt(l.Count-1);
            }

            for (int i = 0; i < l.Count; i++) {
                // Each element is edited recursively under the label "Index i". Float edit state
                // and step caches are keyed by that label, so elements at the same index in
                // different lists share them.
                object result = ShowValueEditField(l[i], "Index " + i, style);
                // This is a reference comparison, so value-type elements, which come back freshly
                // boxed, are written back on every pass.
                if (result != null && 
                    l[i] != result) { 
                    l[i] = result;                    
                }
            }
            return fieldValue;
        }
        else {
            return fieldValue;
        }
    }


}
