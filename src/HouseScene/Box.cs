using UnityEngine;
using UnityEngine.UI;

namespace HouseScene {
    /// <summary>
    /// Represents the State of a box.
    /// </summary>
    public class Box : MonoBehaviour {

        private bool _empty = true;
        public bool Empty {

            get {
                return _empty;
            }

            set {
                _empty = value;

                if (_empty) {
                    GetComponent<SpriteRenderer>().sprite = Backpack.Instance.emptyBox;
                } else {
                    GetComponent<SpriteRenderer>().sprite = Backpack.Instance.occupiedBox;
                }
            }
        }

        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
