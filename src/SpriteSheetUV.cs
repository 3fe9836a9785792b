/*
 * Shows one cell of a texture laid out as a grid of gridSize.x columns by gridSize.y rows by
 * setting the material's texture offset, and in Update also its scale to one cell. Frames run left
 * to right with frame 0 in the top row, and currentFrame is clamped to the cell count. Update
 * redoes all of this every frame, so values written by other scripts such as SpriteSheetLoop take
 * effect.
 */
using UnityEngine;

[System.Serializable]
public class SpriteSheetUV : MonoBehaviour {
     public Vector2 gridSize;
     public int currentFrame;
     public int frameCount;
     public Renderer rend;
     public bool setQuadScale = true;
     
     public virtual void Start() {
          frameCount = (int)Mathf.Floor(gridSize.x * gridSize.y);
          currentFrame = Mathf.Clamp(currentFrame,0,frameCount-1);
          rend = GetComponent<Renderer>();
          
          // The column is the frame modulo the column count: in a 4x4 grid, frame 6 gives 6 % 4 =
          // 2, so the offset is 0.5.
          float offsetX = (currentFrame % gridSize.x ) / gridSize.x;
          Vector2 offset = rend.material.mainTextureOffset;
          offset.x = offsetX;
          rend.material.mainTextureOffset = offset;
          // Rows of gridSize.x cells are counted from the bottom of the texture. For a 4x4 grid, frame 6 gives
          // floor((15 − 6) / 4) / 4 = 0.5.
          float offsetY = ( Mathf.Floor((frameCount-1-currentFrame)/gridSize.x)  ) / gridSize.y;
          offset = rend.material.mainTextureOffset;
          offset.y = offsetY;
          rend.material.mainTextureOffset = offset;
     }
          
     public virtual void Update() {
          if ( setQuadScale ) {
               Vector2 scale = new Vector2(1.0f / gridSize.x, 1.0f / gridSize.y);
               rend.material.mainTextureScale = scale;
          }
               
          frameCount = (int)Mathf.Floor(gridSize.x * gridSize.y);
          currentFrame = Mathf.Clamp(currentFrame,0,frameCount-1);
          
          float offsetX = (currentFrame % gridSize.x ) / gridSize.x;
          Vector2 offset = rend.material.mainTextureOffset;
          offset.x = offsetX;
          rend.material.mainTextureOffset = offset;
          float offsetY = ( Mathf.Floor((frameCount-1-currentFrame)/gridSize.x)  ) / gridSize.y;
          offset = rend.material.mainTextureOffset;
          offset.y = offsetY;
          rend.material.mainTextureOffset = offset;
     }
}
