/*
 * Shows one prefab at a time under content. It destroys the previous model, loads a prefab from
 * Resources by basePath plus name, and instantiates it under content with a zeroed local
 * transform. It then moves objects to content's layer and initialises the new model through
 * PlayerItem when it has one.
 */
using UnityEngine;

public class PrefabInstantiateHelper : MonoBehaviour
{
    public Transform content;
    private GameObject currentModel;
    public string basePath = "BlackHoles/";

    public void LoadPrefab(string name)
    {
        if (currentModel != null)
        {
            Destroy(currentModel);
        }

        GameObject prefab = Resources.Load<GameObject>(basePath + name);
        // The previous model is already destroyed by now, so an empty or unresolvable name leaves
        // nothing shown.
        if (string.IsNullOrEmpty(name) || prefab == null)
        {
            return;
        }
        GameObject model = Instantiate(prefab);
        model.transform.SetParent(content);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        // This walks this component's own hierarchy, not only the new model.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for(int i = 0; i < transforms.Length; i++)
        {
             transforms[i].gameObject.layer = content.gameObject.layer;
        }

        PlayerItem item = model.GetComponent<PlayerItem>();
        if (item != null)
        {
            item.InitPlayerPrefab(false);
        }
        currentModel = model;
    }
}
