/*
 * A fluent query over ItemLibrary.Instance.AllItems(): each setter stores one criterion and
 * QueryAll adds a filter only for criteria that differ from their no-filter value. QueryItem
 * returns the first match, and QueryRandomItem picks one at random and instantiates it through
 * CreateItem with the builder's orientation. Orientation NONE, location FLOOR, ambient EXTERIOR,
 * style and neighborhood GENERIC and values NONE all skip their filter, so asking for FLOOR or
 * EXTERIOR matches every location or ambient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HouseScene
{
  public class ItemBuilder
  {
    PlaceHolder.Orientation orientation;
    PlaceHolder.Type location;
    Persistence.Neighborhood neighborhood = Persistence.Neighborhood.GENERIC;
    House.Style style;
    Room.Ambient ambient;
    Pickable.Value maxValue = Pickable.Value.NONE;
    Pickable.Value minValue = Pickable.Value.NONE;
    Pickable.Value value = Pickable.Value.NONE;
    bool onlyContained;
    string _tag, _name;

    public ItemBuilder AutomaticGeneration(bool val) {
      return this;
    }

    public ItemBuilder Orientation(PlaceHolder.Orientation val) {
      this.orientation = val;
      return this;
    }

    public ItemBuilder Location(PlaceHolder.Type val) {
      this.location = val;
      return this;
    }

    public ItemBuilder Neighborhood(Persistence.Neighborhood val) {
      this.neighborhood = val;
      return this;
    }

    public ItemBuilder Ambient(Room.Ambient val) {
      this.ambient = val;
      return this;
    }

    public ItemBuilder Style(House.Style val) {
      this.style = val;
      return this;
    }

    public ItemBuilder Tag(string val) {
      this._tag = val;
      return this;
    }

    public ItemBuilder OnlyContained(bool onlyContained) {
      this.onlyContained = onlyContained;
      return this;
    }

    public ItemBuilder Name(string val) {
      this._name = val;
      return this;
    }

    public ItemBuilder Value(Pickable.Value val) {
      this.value = val;
      return this;
    }

    public ItemBuilder MaxValue(Pickable.Value val) {
      this.maxValue = val;
      return this;
    }

    public ItemBuilder MinValue(Pickable.Value val) {
      this.minValue = val;
      return this;
    }

    public Item QueryRandomItem() {
      Item[] items = this.QueryAll();
      if(items.Length == 0)
        return null;
      // The integer Random.Range excludes its maximum, so every match is equally likely.
      return CreateItem(items[UnityEngine.Random.Range(0, items.Length)], orientation);
    }

    public Item[] QueryAll() {
      Item[] allItems = ItemLibrary.Instance.AllItems();

      IEnumerable<Item> items = allItems.AsEnumerable();

			// Prefabs come in two facings: a WEST or SOUTH request matches SOUTH-facing items and
			// EAST or NORTH matches NORTH-facing ones. CreateItem then mirrors WEST and EAST, so a
			// WEST spot gets a flipped SOUTH item. Containers skip the orientation and location
			// filters.
			if(orientation != PlaceHolder.Orientation.NONE && !onlyContained) {


          if(orientation == PlaceHolder.Orientation.WEST || orientation == PlaceHolder.Orientation.SOUTH) {
            items = items.Where( it => it.orientation == PlaceHolder.Orientation.SOUTH);
          } else if(orientation == PlaceHolder.Orientation.EAST || orientation == PlaceHolder.Orientation.NORTH) {
            items = items.Where( it => it.orientation == PlaceHolder.Orientation.NORTH);
          }
			}

			if(location != PlaceHolder.Type.FLOOR && !onlyContained) {
			  items = items.Where( it => it.location == location);
			}

      if(style != House.Style.GENERIC) {
        items = items.Where( it => it.style == style);
      }

			if(neighborhood != Persistence.Neighborhood.GENERIC) {
			  // GENERIC-neighborhood items match every neighborhood.
			  items = items.Where( it => it.neighborhood == neighborhood || it.neighborhood == Persistence.Neighborhood.GENERIC);
			}

      if(ambient != Room.Ambient.EXTERIOR) {
        items = items.Where( it => it.ambient == ambient);
      }

      // Value filters compare by enum order and can combine an exact value with lower and upper
      // bounds.
      if(value != Pickable.Value.NONE) {
        items = items.Where( it => it.value == value);
      }
			if(minValue != Pickable.Value.NONE) {
				items = items.Where( it => it.value >= minValue);
			}
			if(maxValue != Pickable.Value.NONE) {
				items = items.Where( it => it.value <= maxValue);
			}

      if(_name != null && _name != String.Empty) {
        items = items.Where( it => it.name == _name);
      }

      if(_tag != null && _tag != String.Empty) {
			  items = items.Where( it => it.gameObject.tag == _tag);
			}

			if(onlyContained) {
			  items = items.Where( it => it.canBeContained);
			}

      return items.ToArray();
    }

    public Item QueryItem() {
      Item[] items = this.QueryAll();
      // The first match in library order is returned, so the same query always yields the same
      // prefab.
      if(items.Length > 0)
        return items[0];
      else
        return null;
    }

    public static Item CreateItem(Item prefab, PlaceHolder.Orientation orientation) {
      Item item = UnityEngine.Object.Instantiate(prefab);

      // Only WEST and EAST are mirrored, matching the facing rules in QueryAll.
      if(orientation == PlaceHolder.Orientation.WEST || orientation == PlaceHolder.Orientation.EAST) {
        item.FlipHorizontally();
      }

      item.gameObject.name = prefab.name + " instance";
      return item;
    }

    public override string ToString() {
			return string.Format("Orientation {0}, location {1}, neghborhood {2}, ambient {3}, style {4}, onlyContained {5}, value {6}, tag {7}",
				orientation.GetEnumDescription(), location.GetEnumDescription(), neighborhood.GetEnumDescription(), ambient.GetEnumDescription(),
				style.GetEnumDescription(), onlyContained, value.GetEnumDescription(), _tag);
    }
  }
}
