using UnityEngine;

[CreateAssetMenu(fileName = "SceneRef", menuName = "Custom/SceneRef", order = 1)]
//It encapsulates a scene's name and cleanly provides a GetSceneName method, which you'll want to use at runtime
#pragma warning disable 0618
public class SceneReference : ScriptableObject
{    
    /// <summary>
    /// sceneName is only overwritten while scene is set, so an already stored name survives a null
    /// scene.
    /// </summary>
    [SerializeField] private Object scene;
    [SerializeField] private string sceneName;

    //Without this OnEnable call everything breaks as the string will be empty (editor wouldn't show the scene name as it can't change the value at the end of Instantiate)
    private void OnValidate()
    {        
        ChangeString();        
    }

    private void OnEnable()
    {        
        ChangeString();       
    }

    private void ChangeString()
    {
        // Both callbacks refresh the name, so renaming the scene asset is picked up.
        if (scene)
        {            
            sceneName = scene.name;
        }
    }    

    public string GetSceneName()
    {
        return sceneName;
    }
}
