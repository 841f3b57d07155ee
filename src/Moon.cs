using UnityEngine;

public class Moon : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayWoosh() {
        SoundManager.Instance.PlayFxPitched("swoosh", 1.0f, 1.2f);
    }

    public void PlayOwl() {
        SoundManager.Instance.PlayFx("owl");
    }
}
