/*
 * A clickable house in the neighborhood map whose state is kept in the saved game data by
 * GameObject name. Start hides houses that were already visited and restores the star icon for
 * houses whose star was discovered. Clicks go to NeighborhoodGame, and MarkAsMission switches the
 * child marker sprite.
 */
using UnityEngine;
using NeighborhoodScene;

namespace NeighborhoodScene
{
    [System.Serializable]
    public class House : MonoBehaviour, IBuilding
    {
        public Persistence.Neighborhood neighborhood = Persistence.Neighborhood.POOR;

        public bool available = true;
        public bool starred = false;
        public bool starredDiscover = false;

        public Sprite arrowIcon;
        public Sprite starIcon;

        /// <summary>
        /// Visited houses are hidden in every neighborhood except the museum. A starred house gets
        /// its icon only if its star was also discovered.
        /// </summary>
        void Start()
        {
            //Sync available status
            if (Persistence.GameData.houseVisited.Contains(gameObject.name) && (Persistence.GameData.neighborhood != Persistence.Neighborhood.MUSEUM))
            {
                MarkHouseAsUnavailable();
            }

            //Sync stared status
            if (Persistence.GameData.starredHouses.Contains(gameObject.name))
            {
                starred = true;
                if (Persistence.GameData.starredDiscoveredHouses.Contains(gameObject.name))
                {
                    CreateStarredIcon();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Click()
        {
            NeighborhoodGame.Instance.ClickOnHouse(this);
        }

        /// <summary>
        /// Invisible and disables collider.
        /// </summary>
        public void MarkHouseAsUnavailable()
        {
            // Deactivating the object also turns off its collider and renderers, so the house can
            // no longer be seen or clicked.
            gameObject.SetActive(false);
            available = false;
        }

        public void DiscoverStar()
        {
            starredDiscover = true;
            // Saved by GameObject name, so renaming the object in the scene would break the match
            // in Start.
            Persistence.GameData.starredDiscoveredHouses.Add(gameObject.name);

            CreateStarredIcon();
        }

        private void CreateStarredIcon()
        {
            //Create star icon
            GameObject iconPrefab = Resources.Load<GameObject>("Prefabs/Others/Starred");
            // Parented with worldPositionStays false and set to local zero, so the icon sits at
            // the house's origin.
            GameObject icon = Instantiate(iconPrefab);
            icon.transform.SetParent(transform, false);
            icon.transform.localPosition = new Vector3(0, 0, 0);
        }

        #region IBuilding methods
        public Bounds GetBounds()
        {
            return GetComponent<BoxCollider2D>().bounds;
        }
        #endregion

        public void MarkAsMission(bool mission)
        {
            // Expects the first child to carry a SpriteRenderer: it shows the star icon when
            // mission is true and the arrow icon otherwise.
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = mission ? starIcon : arrowIcon;
        }
    }
}
