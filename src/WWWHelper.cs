/*
 * Holds image objects awaiting textures; removing one that is not in the list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

//网络图片加载：记录等待贴图的图片
public class WWWHelper : MonoSingleton<WWWHelper>
{
    private List<GameObject> loadingImages = new List<GameObject>();

    public void RemoveLoadingImage(GameObject go)
    {
        loadingImages.Remove(go);
    }
}
