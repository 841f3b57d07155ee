/*
 * Item holds the catalogue attributes that ItemBuilder filters on and a Visible property that
 * fades the item in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace HouseScene
{
	public class Item : MonoBehaviour {
		[Tooltip ("The direction the object is facing to")]
		public PlaceHolder.Orientation orientation = PlaceHolder.Orientation.NONE;
		public PlaceHolder.Type location = PlaceHolder.Type.FLOOR;
		public Room.Ambient ambient = Room.Ambient.EXTERIOR;
		public Persistence.Neighborhood neighborhood;
		public House.Style style = House.Style.GENERIC;
		public Pickable.Value value;
		[Tooltip ("If hidden, only will be shown in a bubble when the user gets close")]
		public bool hidden = false;
    public bool canBeContained = false;
		[Tooltip ("Can be generated automatically to populate rooms")]
		public bool automaticGeneration = true;

		bool _visible = true;
		public bool Visible {
      get { return _visible; }
      set {
        if(_visible != value) {
          _visible = value;
          // Coroutines cannot start on an inactive object, so only the flag changes while the
          // object is inactive.
          if(gameObject.activeSelf) {
            foreach(SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()) {
              // Hiding fades every child sprite to 0.25 alpha rather than 0, and the collider is
              // turned off to match.
              StartCoroutine(FadeItemRoutine(renderer, _visible ? 1 : 0.25f, 0.5f));
            }
						BoxCollider2D collider = GetComponent<BoxCollider2D>();
						if(collider != null)
              collider.enabled = _visible;
          }
        }
      }
    }

		// Use this for initialization
		void Awake () {
			// A hidden item's own sprite starts disabled.
			if(hidden)
				GetComponent<SpriteRenderer>().enabled=false;
		}

		// Update is called once per frame
		void Update () {
		}

		public void FlipHorizontally() {
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

    IEnumerator FadeItemRoutine(SpriteRenderer renderer, float finalAlpha, float duration)
    {
      float time = 0f;
      // 10 ms steps over 0.5 s give 50 steps; fading from alpha 1 to 0.25 subtracts 0.015 per
      // step.
      float timeInterval = 10 / 1000f;
      float steps = duration / timeInterval;
      float alpha = renderer.color.a;
      float alphaIncrement = (finalAlpha - alpha) / steps;

      while (time < duration)
      {
        time += timeInterval;
        alpha += alphaIncrement;
        renderer.gameObject.SetAlpha(alpha);
        yield return new WaitForSeconds(timeInterval);
      }
    }
	}
}
