/*
 * Builds one child per element of Data from ListItemPrefab and hands each element to that child's
 * SimpleListItem. Assigning a different collection rebuilds the whole list. Assigning one that
 * Equals the current value does nothing, so changes made inside the same collection are not shown.
 */
using System.Collections;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Utils.EditorUtils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils.SimpleList
{
  public class SimpleList : MonoBehaviour
  {
    public GameObject ListItemPrefab;

    [SerializeField] private ICollection _data;
    public ICollection Data
    {
      get { return _data; }
      set
      {
        if (Equals(_data, value)) {
          return;
        }

        _data = value;
        UpdateInternal();
      }
    }

    private List<SimpleListItem> _items = new List<SimpleListItem>();

    private void UpdateInternal()
    {
      // The items of the previous Data go; a null Data adds no new ones.
      foreach (var item in _items) {
        // Destroy takes effect at the end of the frame, so old items briefly exist alongside the
        // new ones.
        Destroy(item.gameObject);
      }
      _items.Clear();
      if (_data != null) {
        foreach(var dataItem in _data) {
          // The prefab must carry a SimpleListItem, or SetData below fails on null.
          GameObject listItem = Instantiate(ListItemPrefab, transform);
          SimpleListItem listItemScript = listItem.GetComponent<SimpleListItem>();
          listItemScript.SetData(dataItem);
          _items.Add(listItemScript);
          listItem.SetActive(true);
        }
      }
    }
  }
}
