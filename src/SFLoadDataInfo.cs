using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

namespace MelneLix
{
    public abstract class SFLoadDataInfo : ILoadDataInfo
    {
        public ZXDataLoadFinishHandler OnLoadFinishedCallback;
        public float downloadProgress = 0;
        public WWW www;

        public string url;
        public string fileName;
        public string localFullPath;

        public bool save2Local = false;
        public bool isLoadFinished = false;
        public bool dlFirst = false;


        public virtual void OnDownloadFinished()
        {
            // Only the download path sets this flag; OnLoadLocalFinished leaves it unchanged.
            isLoadFinished = true;
            if (OnLoadFinishedCallback != null)
            {
                OnLoadFinishedCallback(this);
                // Clearing it means a later completion call does not notify again unless a new
                // callback is assigned.
                OnLoadFinishedCallback = null;
            }
            OnRelease();
        }

        public virtual void OnLoadLocalFinished()
        {
            if (OnLoadFinishedCallback != null)
            {
                OnLoadFinishedCallback(this);
                OnLoadFinishedCallback = null;
            }
            OnRelease();
        }

        public virtual void OnRelease()
        {
            OnLoadFinishedCallback = null;
            if (www != null)
            {
                www.Dispose();
                www = null;
            }
        }
    }

    public class ZXLoadAssetbundleInfo : SFLoadDataInfo
    {
        
    }

    public class ZXLoadTexture2DInfo : SFLoadDataInfo
    {
        public int width;
        public int height;
        public Texture2D texture;
        public string fileExt = ".png";
        public Image targetImg;
        public RawImage targetRawImg;

        public override void OnLoadLocalFinished()
        {
            // www is read without a null check, so it must still be assigned when the local load
            // completes.
            texture = www.texture;
            if (texture != null)
            {
                if (targetImg!=null)
                {
                    // The sprite covers the whole texture with its pivot at the centre.
                    targetImg.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height),new Vector2(0.5f, 0.5f));
                }
                if (targetRawImg != null)
                {
                    targetRawImg.texture = texture;
                }
            }
            base.OnLoadLocalFinished();
        }

        public override void OnDownloadFinished()
        {
            try
            {
                if (www != null && www.texture != null)
                {
                    texture = www.texture;
                    if (save2Local)
                    {
                        SaveTexture2Local();
                    }
                }
            }
            catch (Exception exception)
            {
                // OnRelease here already nulls the targets, texture and callback, so the
                // assignments below do nothing and base.OnDownloadFinished marks the load finished
                // without calling back.
                OnRelease();
                LogAgent.LogError(exception.ToString());
            }

            if (targetImg!=null && texture != null)
            {
                targetImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            if (targetRawImg!=null)
            {
                // The RawImage is set even when texture is null, which clears its texture.
                targetRawImg.texture = texture;
                
            }
            base.OnDownloadFinished();
        }

        public override void OnRelease()
        {
            if (targetImg != null)
            {
                // Tells WWWHelper to drop the loading image for the target's object before the
                // reference is released.
                WWWHelper.Instance.RemoveLoadingImage(targetImg.gameObject);
                targetImg = null;
            }
            if (targetRawImg != null)
            {
                WWWHelper.Instance.RemoveLoadingImage(targetRawImg.gameObject);
                targetRawImg = null;
            }
            if (texture != null)
            {
                texture = null;
            }
            base.OnRelease();
        }

        public void SaveTexture2Local()
        {
            string absPath = localFullPath;
            byte[] imagebyte = new byte[1];
            // The texture is encoded as JPG and written to localFullPath through ZXUtils.
            imagebyte = ImageConversion.EncodeToJPG(texture);
            ZXUtils.SaveTextureData2File(absPath, imagebyte);
        }

        public void FitImageByMaxSize(int maxWidth,int maxHeight)
        {
            Vector2 size = Vector2.one;
            // Without a texture the targets are sized 1 by 1. FitImageBySmallerSide differs only
            // in the last argument it passes to GetFitableImageSize.
            if (texture != null)
            {
                size = ZXUtils.GetFitableImageSize(texture.width, texture.height, maxWidth, maxHeight, false);
            }
            if (targetImg!=null)
            {
                targetImg.GetComponent<RectTransform>().sizeDelta = size;
            }
            if (targetRawImg != null)
            {
                targetRawImg.GetComponent<RectTransform>().sizeDelta = size;
            }
            
        }

        public void FitImageBySmallerSide(int maxWidth, int maxHeight)
        {
            Vector2 size = Vector2.one;
            if (texture != null)
            {
                size = ZXUtils.GetFitableImageSize(texture.width, texture.height, maxWidth, maxHeight, true);
            }
            if (targetImg != null)
            {
                targetImg.GetComponent<RectTransform>().sizeDelta = size;
            }
            if (targetRawImg != null)
            {
                targetRawImg.GetComponent<RectTransform>().sizeDelta = size;
            }

        }
    }
}
