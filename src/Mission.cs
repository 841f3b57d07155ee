/*
 * Describes a mission as a house to rob and a unique prize. One constructor rebuilds a mission
 * from saved house and prize names. Initialize picks a random available house and a prize from the
 * matching neighborhood for a new one. Both mark the chosen house as a mission. IsMissionAvailable
 * rolls for a new mission, with odds looked up in a GameRules table by the nights since the last
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mission
{

    public NeighborhoodScene.House house;

    public HouseScene.Pickable prize;

    public Mission()
    {

    }

    public Mission(string houseName, string prizeName)
    {

        Debug.Log("Load Mission. House: " + houseName + ", Prize: " + prizeName);

        // FindObjectsOfTypeAll also returns inactive objects, so the house is found by name even
        // when it is not active.
        this.house = (new List<NeighborhoodScene.House>(Resources.FindObjectsOfTypeAll<NeighborhoodScene.House>())).Find(h => h.name == houseName);

        if (this.house == null)
        {
            Debug.LogError("Error loading game. House " + houseName + " doesnt exists");
        }
        else
        {
            this.house.MarkAsMission(true);
        }

        this.prize = Resources.Load<HouseScene.Pickable>("Prefabs/Items/Unique/" + prizeName);
        if (this.prize == null)
        {
            Debug.LogError("Error loading game. Prize Prefabs/Items/Unique/" + prizeName + " doesnt exists");
        }
    }

	public static bool IsMissionAvailable() {

		if (Persistence.GameData.night == 0) {
			return false;
		}

		int daysWithoutMission = Persistence.GameData.night - Persistence.GameData.lastMissionNight;
		// Example: night 7 and last mission night 3 give 4; with a five-entry table that is the
		// last entry, which longer gaps also use, while negative gaps use entry 0.
		daysWithoutMission = Mathf.Clamp (daysWithoutMission, 0, GameRules.CHANCE_OF_MISSION_PER_DAY.Length - 1);

		float chanceOfNewMission = GameRules.CHANCE_OF_MISSION_PER_DAY[daysWithoutMission];

		Debug.Log ("Check if mission is available " + chanceOfNewMission * 100 + "%");

		// Range with floats can return both ends, and the chance must exceed the roll, so a chance
		// of 0 never gives a mission.
		if (chanceOfNewMission > UnityEngine.Random.Range (0.0f, 1.0f)) {
			return true;
		} else {
			return false;
		}
	}
		

    public void Initialize()
    {
        Debug.Log("New mission available");

        // Seleccionamos una Neighborhood que pueda corresponder a la mission por el máximo accesible
        int neighborhood = (int)Persistence.GameData.maxNeighborhoodAvailable;
		neighborhood = Mathf.Min (neighborhood, (int)Persistence.Neighborhood.RICH);

        // Seleccionamos una casa al azar

        List<NeighborhoodScene.House> l = NeighborhoodScene.NeighborhoodGame.Instance.neighborhoods[neighborhood].GetAvailableHouses();

        this.house = Utils.GetRandomElement(l);
        if (this.house == null) // pueden no quedar casas disponibles, pasamos
        {
            return;
        }
        this.house.MarkAsMission(true);

        // Seleccionamos un prize al azar
        List<HouseScene.Item> prizes = new List<HouseScene.Item>(Resources.LoadAll<HouseScene.Item>("Prefabs/Items/Unique"));

        prizes = prizes.FindAll(it => (int)it.neighborhood == neighborhood);
        if (prizes.Count == 0)
        {
            Debug.LogError("Not found a prize suitable for the neighborhood " + neighborhood);
        }

        this.prize = Utils.GetRandomElement(prizes).GetComponent<HouseScene.Pickable>();

        // Recording the night restarts the gap that IsMissionAvailable reads; this is skipped when
        // no house was found.
        Persistence.GameData.lastMissionNight = Persistence.GameData.night;

    }

}
