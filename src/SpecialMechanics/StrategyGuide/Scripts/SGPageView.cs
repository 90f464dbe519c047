/*
 * Builds and drives one guide page: LoadResources creates the text mesh and one sprite per image
 * name, then Init lays the sprites out as a shrunken column and wires their click handlers.
 * Clicking a small image enlarges it and moves it toward the centre, and clicking the enlarged one
 * sends it back. m_activeImage holds the enlarged sprite and blocks other activations until the
 * shrink animation ends. Show, Hide and the fades act on the text and every sprite together.
 */
using UnityEngine;

public class SGPageView : GameElement
{
    private const float DECREASE_SCALE = 0.2f;
    private const float IMAGE_ANIM_TIME = 0.2f;
    private const float SPACE_BETWEEN_IMAGE = 10f;
    private const float TEXT_ALIGN = 800f;

    public const float SHOW_HIDE_PAGE_TIME = 0.3f;

    [SerializeField]
    private TextMesh m_text;
    [SerializeField]
    private Sprite[] m_images;

    private Sprite m_activeImage;
    private Vector3 m_imagePosBeforActivation;

    private readonly Vector3 START_IMG_POS = new Vector3(420f, 360f, -1f);
    private readonly Vector3 TEXT_POS = new Vector3(-575f, 445f, -1f);

    /// <summary>
    /// Reading returns the first image's opacity, or 0 when the page has no images; writing clamps
    /// the value to 0–1 and applies it to every image and to the text material's alpha.
    /// </summary>
    public float opacity
    {
        get
        {
            return m_images.Length > 0 ? m_images[0].opacity : 0;
        }
        set
        {
            var opacity = Mathf.Clamp01(value);
            foreach (var image in m_images)
                image.opacity = opacity;
            var color = m_text.renderer.material.color;
            color.a = opacity;
            m_text.renderer.material.color = color;
        }
    }

    /// <summary>
    /// Must run before Init, since Init positions the sprites created here. Literal backslash-n
    /// sequences in the text become real line breaks. A missing screen texture is logged and
    /// replaced by the fallback texture, so the sprite array always matches imageNames in length.
    /// </summary>
    public void LoadResources(string text, string[] imageNames)
    {
        float FONT_SIZE = 12f;

        m_text = TextMeshExtensions.CreateTextMesh(text.Replace("\\n", "\n"), "nrkis", FONT_SIZE, true,
            TEXT_ALIGN, "\t");
        m_text.anchor = TextAnchor.UpperLeft;
        m_text.transform.parent = transform;
        m_text.transform.localPosition = TEXT_POS;
        m_text.renderer.sharedMaterial.color = Color.black;
        m_images = new Sprite[imageNames.Length];
        for (var i = 0; i < imageNames.Length; i++)
        {
            var texture = WebPTexturesCache.GetTextureEx("strategy_guide/screens/" + imageNames[i]);
            if (texture == null)
            {
                Debug.Log("no texture: " + imageNames[i]);
                texture = WebPTexturesCache.GetTextureEx("strategy_guide/no_texture");
            }
            m_images[i] = Sprite.Create(texture.name, Shader.Find("evnodor/Sprites/Normal"), texture,
                new Vector2(1536f, 864f));
            m_images[i].transform.parent = transform;
            m_images[i].hotSpot = new Vector2(m_images[i].width / 2f, m_images[i].height / 2f);
            m_images[i].Resize();
        }
    }

    public void Init()
    {
        for (var i = 0; i < m_images.Length; i++)
        {
            // Each image sits below the previous one by its scaled height plus a gap; with a
            // height of 500, the step is 500 * 0.2 + 10 = 110, so the second image lands at y 250.
            m_images[i].transform.localPosition = new Vector3(START_IMG_POS.x,
                START_IMG_POS.y - (m_images[i].height * DECREASE_SCALE + SPACE_BETWEEN_IMAGE) * i, START_IMG_POS.z);
            m_images[i].scale = new Vector2(DECREASE_SCALE, DECREASE_SCALE);
            m_images[i].onMouseClick += x =>
            {
                // While one image is enlarged, clicks on the others do nothing, because
                // m_activeImage stays set until its shrink finishes.
                if (x == m_activeImage)
                    DeactivateImage();
                else if (m_activeImage == null)
                    ActivateImage(x as Sprite);
            };
        }
    }

    private void ActivateImage(Sprite image)
    {
        if (m_activeImage != image)
        {
            // The thumbnail position is remembered so DeactivateImage can move the image back
            // there.
            m_imagePosBeforActivation = image.transform.localPosition;
            // The move target below reuses this lowered z, so the image keeps its new depth while
            // it travels.
            --image.z;
            // Scales to 0.8 in x and y, four times the 0.2 thumbnail scale.
            var scale = Actions.ScaleTo.Create(IMAGE_ANIM_TIME, new Vector3(1f - DECREASE_SCALE, 1f - DECREASE_SCALE, 1f));
            var move = Actions.LocalMoveTo.Create(IMAGE_ANIM_TIME, new Vector3(0, 50f, image.z));
            var spawn = Actions.Spawn.Create(scale, move);
            image.RunAction(spawn);
            m_activeImage = image;
        }
    }

    private void DeactivateImage()
    {
        if (m_activeImage != null)
        {
            // m_activeImage is cleared only after the scale-down completes, so clicks made during
            // the shrink are ignored.
            var scale = Actions.Sequence.Create(Actions.ScaleTo.Create(IMAGE_ANIM_TIME, new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1f)),
                Actions.CallFunc.Create(() => { m_activeImage = null; }));
            var move = Actions.LocalMoveTo.Create(IMAGE_ANIM_TIME, m_imagePosBeforActivation);
            var spawn = Actions.Spawn.Create(scale, move);
            m_activeImage.RunAction(spawn);
        }
    }

    public void Show()
    {
        m_text.renderer.enabled = true;
        foreach (var image in m_images)
            image.Show();
    }

    public void Hide()
    {
        m_text.renderer.enabled = false;
        foreach (var image in m_images)
            image.Hide();
    }

    /// <summary>
    /// Every image and the text fade to full opacity over SHOW_HIDE_PAGE_TIME.
    /// </summary>
    public override void FadeIn(float to)
    {
        foreach (var image in m_images)
            image.RunAction(Actions.FadeTo.Create(SHOW_HIDE_PAGE_TIME, 1f));
        m_text.FadeInOldWay(1f, SHOW_HIDE_PAGE_TIME);
    }

    public override void FadeOut()
    {
        foreach (var image in m_images)
            image.RunAction(Actions.FadeTo.Create(SHOW_HIDE_PAGE_TIME, 0f));
        m_text.FadeOutOldWay(SHOW_HIDE_PAGE_TIME);
    }
}
