/*
 * Steps between scenes by build index with the arrow keys, and survives scene loads so its level
 * counter carries over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour
{
    public int currentLevel = 1;
    private void NextScene()
    {
        // The counter stays between 1 and the last build index, so index 0 is never loaded from
        // here. With 4 scenes, the right arrow goes 1 to 2 to 3 and then stops.
        if(currentLevel < SceneManager.sceneCountInBuildSettings - 1)
        {
            currentLevel++;
            Debug.Log(1);
            SceneManager.LoadScene(currentLevel);
        }
    }
    private void BackScene()
    {
        if (currentLevel > 1)
        {
            currentLevel--;
            SceneManager.LoadScene(currentLevel);
            Debug.Log(2);
        }
    }
    private void Awake()
    {
        // Keeping the object alive across loads is what preserves currentLevel between scenes.
        DontDestroyOnLoad(transform.gameObject);
        Debug.Log(SceneManager.sceneCountInBuildSettings);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            BackScene();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextScene();
        }
    }
}
