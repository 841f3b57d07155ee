/*
 * Describes a purchasable piece of gear: its display texts, payment kind, the neighborhood and
 * reputation it requires, a sprite path and a private base price. Reading Price returns the base
 * price for every item except the one that is the same object as GameRules.Bribe, whose price
 * grows with the number of bribes bought so far.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Equipment {
    public enum Payment {
        VIDEO,
        REGULAR
    }
    public int order;
    public string denomination;
    public string name;
    public string description;
    public Payment payment;
    public Persistence.Neighborhood minNeighborhood;
    public int minimumReputation;
    public string spritePath;

    /// <summary>
    /// Price without multiplier
    /// </summary>
    private int price;

    public Equipment(int order, string denomination, string name, string description, Payment payment, Persistence.Neighborhood minNeighborhood, int price, int minimumReputation, string spritePath) {
        this.order = order;
        this.denomination = denomination;
        this.name = name;
        this.description = description;
        this.payment = payment;
        // Goes through the setter, which stores the raw value with no multiplier.
        this.Price = price;
        this.minimumReputation = minimumReputation;
        this.spritePath = spritePath;
        this.minNeighborhood = minNeighborhood;
    }

    public int Price {
        get {
            // Equipment does not overload ==, so this is a reference check. The factor is rounded
            // before it multiplies the price. With a multiplier of 1.5 and one bribe bought,
            // Math.Round(1.5) gives 2, so a base price of 100 reads as 200.
            if (this == GameRules.Bribe) {
                return this.price * (int)Math.Round(Math.Pow(GameRules.BRIBE_PRICE_MULTIPLIER, Persistence.GameData.bribesBuyed));
            }

            return this.price;
        }
        set {
            price = value;
        }
    }

    public override string ToString() { return this.denomination; }
}
