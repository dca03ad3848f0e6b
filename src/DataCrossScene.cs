using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the chosen party and level between scenes.
/// </summary>
public class DataCrossScene : Singleton<DataCrossScene>
{ 
    public List<string> playerCharacters = new List<string>();
    /// <summary>
    /// Defaults to the Zhongli level when nothing was chosen.
    /// </summary>
    public LevelDirector.Level level = LevelDirector.Level.Zhongli;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
