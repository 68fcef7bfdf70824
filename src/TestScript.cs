using UnityEngine;

/// <summary>
/// Rebuilds the sprite every frame from inspector rectangle values so its cut-out can be adjusted
/// live.
/// </summary>
public class TestScript : MonoBehaviour {
    SpriteRenderer spriteRender;
    Texture2D texture;
    Vector2 pivot;
    Sprite createdSprite;

    public float left = 1f;
    public float top = 1f;
    public float width = 1f;
    public float height = 1f;

    // Use this for initialization
    void Start () {
        spriteRender = gameObject.GetComponent<SpriteRenderer>();
        texture = spriteRender.sprite.texture;

        // Inspector defaults are replaced by the sprite's own rectangle at start.
        left = spriteRender.sprite.rect.left;
        top = spriteRender.sprite.rect.top;
        width = spriteRender.sprite.rect.width;
        height = spriteRender.sprite.rect.height;

    }
	
	// Update is called once per frame
	void Update () {
        // A new Sprite is created every frame; the one made the frame before is destroyed.
        if (createdSprite != null)
            Destroy(createdSprite);
        createdSprite = spriteRender.sprite = Sprite.Create(texture, new Rect(left, top, width, height), Vector2.zero);
	}
}
