/*
 * Fetches an ad description as JSON over HTTP when the scene starts, then downloads its banner and
 * icon images and shows them through UI components. Start runs as a coroutine that stops early and
 * sets isShown whenever the response is missing, malformed or switched off. The banner is shown at
 * once only outside the InGame state; otherwise the texture and url stay cached so the
 * parameterless ShowAd can show them later. ShowAd scales the banner to fit the image's rect,
 * keeping its aspect ratio. Other code reaches the component through the static instance and reads
 * inView to know whether the banner panel is open.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AdvertisementManager : MonoBehaviour
{
    Sprite sprite;
    public Image image;
    public GameObject parent;
    public RawImage miniIcon;
    public Text iconText;

    /// <summary>
    /// Becomes true when ShowAd opens the banner panel, and false again on a banner click or
    /// CloseAd.
    /// </summary>
    [NonSerialized]
    public bool inView;
    public static AdvertisementManager instance;

    /// <summary>
    /// Both are cached by Start so the parameterless ShowAd can show the same banner and link
    /// later.
    /// </summary>
    string url;
    Texture2D adImage;

    /// <summary>
    /// Set when the banner is displayed, or when the response ends any chance of automatic display.
    /// </summary>
    [NonSerialized]
    public bool isShown;

    private void Awake()
    {
        instance = this;
        inView = false;
        isShown = false;
    }

    /// <summary>
    /// Each yield return on a WWW pauses the coroutine until that download finishes.
    /// </summary>
    IEnumerator Start()
    {
        string platform = "ios";
        platform = "android";
        string adRequestUrl = Uri.EscapeUriString("http://ads.example/?game=54&platform=" + platform);
        WWW www = new WWW(adRequestUrl);
        yield return www;
        Debug.Log(www.text);
        // An empty error string marks a successful request; any failure goes to the else branch,
        // which only sets isShown.
        if (string.IsNullOrEmpty(www.error))
        {
            AdData adData;
            // JsonUtility throws on malformed JSON, so the flow is marked shown and the coroutine
            // stops.
            try
            {
                adData = JsonUtility.FromJson<AdData>(www.text);
            }
            catch (Exception)
            {
                isShown = true;
                yield break;
            }
            // A missing value, or "false" in any letter case such as "False", stops the flow
            // before any image loads.
            if (string.IsNullOrEmpty(adData.yayinDurum) || adData.yayinDurum.ToLower() == "false")
            {
                isShown = true;
                yield break;
            }
            // Without a banner name the coroutine ends, so the icon is never loaded either.
            if (!string.IsNullOrEmpty(adData.banner))
            {
                //load banner picture
                string pictureUrl = Uri.EscapeUriString("http://ads.example/upload/reklamlar/" + adData.banner);
                WWW picture = new WWW(pictureUrl);
                yield return picture;
                // On a failed download adImage stays null, and ShowAd then returns without showing
                // anything.
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    adImage = picture.texture;
                }
            }
            else
            {
                isShown = true;
                yield break;
            }

            // During play the banner is held back; url is still stored for a later ShowAd call.
            if (!string.IsNullOrEmpty(adData.url))
            {
                url = adData.url;
                if (GameManager.instance.gameState != GameState.InGame)
                {
                    ShowAd(adImage, url);
                }
            }
            else
            {
                isShown = true;
            }
            if (!string.IsNullOrEmpty(adData.icon))
            {
                //load icon
                string pictureUrl = Uri.EscapeUriString("http://ads.example/upload/reklamlar/" + adData.icon);
                WWW picture = new WWW(pictureUrl);
                yield return picture;
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    miniIcon.texture = picture.texture;
                    // The lambda reads the url field when clicked, and opens it only if it is an
                    // absolute http or https address.
                    miniIcon.GetComponent<Button>().onClick.AddListener(() =>
                       {
                           if (IsWebUrl(url))
                           {
                               Application.OpenURL(url);
                           }
                       });
                    iconText.text = "Play " + adData.yazi;
                    miniIcon.gameObject.SetActive(true);
                    // The icon's parent object is activated too, so the icon is visible even when
                    // that container starts inactive.
                    miniIcon.transform.parent.gameObject.SetActive(true);
                    iconText.gameObject.SetActive(true);
                }
            }
            else
            {
                isShown = true;
                yield break;
            }
        }
        else
        {
            isShown = true;
        }
    }

    /// <summary>
    /// Does nothing if no banner texture was loaded.
    /// </summary>
    public void ShowAd()
    {
        ShowAd(adImage, url);
    }

    /// <summary>
    /// The url parameter hides the field, so the click handler captures the value passed in.
    /// </summary>
    public void ShowAd(Texture2D picture, string url)
    {
        // Returns before isShown is touched, so a missing texture leaves the flags unchanged.
        if (picture == null)
        {
            return;
        }

        isShown = true;
        sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
        image.sprite = sprite;

        inView = true;
        // The handler closes the panel before opening the link.
        image.GetComponent<Button>().onClick.AddListener(() =>
           {
               inView = false;
               parent.SetActive(false);
               if (IsWebUrl(url))
               {
                   Application.OpenURL(url);
               }
           });

        parent.SetActive(true);

        // Fits the sprite inside the image rect. Example: sprite 400x200 gives aspect 2; a 300x300
        // rect gives newWidth 600, which exceeds 300, so the size becomes 300x150.
        float advertisementWidth = image.sprite.rect.width;
        float advertisementHeight = image.sprite.rect.height;

        double aspect = advertisementWidth / advertisementHeight;

        float maxWidth = image.GetComponent<RectTransform>().rect.width;
        float maxHeight = image.GetComponent<RectTransform>().rect.height;

        double newWidth = maxHeight * aspect;
        if (newWidth <= maxWidth)
        {
            ResizeRect((float)newWidth, maxHeight);
        }
        else
        {
            double newHeight = maxWidth / aspect;
            ResizeRect(maxWidth, (float)newHeight);
        }
    }

    /// <summary>
    /// Only absolute addresses with an http or https scheme pass; relative paths fail TryCreate and
    /// other schemes are rejected.
    /// </summary>
    private static bool IsWebUrl(string value)
    {
        Uri uri;
        return !string.IsNullOrEmpty(value)
            && Uri.TryCreate(value, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    void ResizeRect(float width, float height)
    {
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Hides the panel without opening the link and leaves isShown as it is.
    /// </summary>
    public void CloseAd()
    {
        inView = false;
        parent.SetActive(false);
    }
}

/// <summary>
/// Serializable is required by JsonUtility; field names must match the JSON keys, and missing keys
/// keep defaults (null strings, id 0).
/// </summary>
[Serializable]
public class AdData
{
    public int id;
    public string url;
    public string banner;
    public string yayinDurum;
    public string icon;
    public string oyunadi;
    public string yazi;
}
