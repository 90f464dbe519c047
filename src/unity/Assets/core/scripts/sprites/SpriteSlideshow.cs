/*
 * Shows one sprite at a time out of a fixed array, fading the current one out and the chosen one
 * in; ShowNext and ShowPrevious wrap around the ends.
 */
using UnityEngine;



public class SpriteSlideshow {

    protected Sprite[] m_sprites;

    protected Sprite m_current;

    protected int m_count;

    protected int m_index = -1;



    /// <summary>
    /// All sprites start hidden and the first is shown; the array and its entries must not be null.
    /// </summary>
    public SpriteSlideshow(Sprite[] sprites) {

        m_sprites = sprites;

        m_count = m_sprites.Length;



        foreach (Sprite spr in m_sprites) {

            spr.Hide();

        }



        if (m_count > 0) {

            Show(0);

        }

    }



    protected virtual void HideSprite(Sprite spr) {

        spr.FadeOut();

        // Hide is called by name 0.25 s later, giving the fade time to run.
        spr.Invoke("Hide", 0.25f);

    }



    protected virtual void ShowSprite(Sprite spr) {

        spr.Show();

        spr.FadeIn();

        m_current = spr;

    }



    public void Show(int index) {

        // Out-of-range indexes and the index already shown are ignored.
        if (index >= m_count || index < 0 || m_index == index) {

            return;

        }

        if (m_current != null) {

            HideSprite(m_current);

        }



        ShowSprite(m_sprites[index]);

        m_index = index;

    }



    public void ShowNext() {

        // From the initial index -1 this shows index 0; with no sprites nothing happens.
        int index = m_index;

        index++;

        if (index >= m_count) {

            index = 0;

        }

        Show(index);

    }



    public void ShowPrevious() {

        int index = m_index;

        index--;

        if (index < 0) {

            index = m_count - 1;

        }

        Show(index);

    }

}
