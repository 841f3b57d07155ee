using UnityEngine;

namespace HouseScene
{
    public class DebugTool : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
