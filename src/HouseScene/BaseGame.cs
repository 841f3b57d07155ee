using UnityEngine;
using UnityEngine.SceneManagement;

namespace HouseScene
{
    /// <summary>
    /// Base of the games played inside a house (the heist and the tutorial).
    /// </summary>
    public abstract class BaseGame : MonoBehaviour
    {
        public const float Z_DEPTH_TOP = -5f;
        public const float Z_DEPTH_HIGH = -2f;

        public const float TILE_WIDTH = 2f;
        public const float TILE_HEIGHT = 1f;
        public const int TILE_HEIGHT_PIXELS = 24;
        public static readonly Vector2 TILE_CENTER_OFFSET = (Utils.UP + Utils.RIGHT) / 2f;

        private static readonly string BACKPACK_PATH = "Prefabs/Backpacks/Backpack";
        /// <summary>
        /// World z of the backpack, the one Pickable gives the items packed in it.
        /// </summary>
        private static readonly float BACKPACK_Z = -1f;

        private static BaseGame _instance;
        public static BaseGame Instance { get { return _instance; } }

        void Awake()
        {
            _instance = this;
        }

        void Start()
        {
            Initialize();
        }

        public abstract void Initialize();

        public abstract void ButtonExitPressed();

        /// <summary>
        /// Creates the backpack of the highest tier the player owns, hung from the camera at its
        /// centre so it follows the view.
        /// </summary>
        public void CreateBackpack()
        {
            int tier = 1;
            if (Persistence.GameData.equipmentList.Contains(GameRules.Backpack3.denomination))
            {
                tier = 3;
            }
            else if (Persistence.GameData.equipmentList.Contains(GameRules.Backpack2.denomination))
            {
                tier = 2;
            }

            GameObject backpack = Instantiate(Resources.Load<GameObject>(BACKPACK_PATH + tier));
            Transform camera = Camera.main.transform;
            backpack.transform.SetParent(camera, false);
            backpack.transform.localPosition = new Vector3(0f, 0f, BACKPACK_Z - camera.position.z);
        }

        public bool OpenBackpack()
        {
            if (!Backpack.Instance.Show())
            {
                return false;
            }
            Hud.Instance.buttonOk.SetActive(true);
            Persistence.GameData.gameState = Persistence.State.BACKPACK;
            return true;
        }

        public void CloseBackPack()
        {
            Backpack.Instance.Hide();
            Hud.Instance.buttonOk.SetActive(false);
            Persistence.GameData.gameState = Persistence.State.HEIST;
        }

        public void BackButtonPressed()
        {
            SoundManager.Instance.PlayFx("click");
            SceneManager.LoadScene("Menu");
        }
    }
}
