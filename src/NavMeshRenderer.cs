using UnityEngine;

[ExecuteInEditMode]
public class NavMeshRenderer : MonoBehaviour {
	
	/// <summary>
	/// Never reassigned in this class, so SomeFunction always returns its initial value.
	/// </summary>
	private string lastLevel = "";

    public string SomeFunction() {
        return lastLevel;
    }
    

	// Update is called once per frame
	void Update () {
	}
}
