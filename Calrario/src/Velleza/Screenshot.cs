/*
 * Sprite that paints a ScreenshotTexture over the whole screen. On first draw it creates the
 * texture and adds itself once to the stage's screenshot list. Dispose releases the texture and
 * removes the sprite from that list.
 */
using System;
using System.Collections.Generic;
using Velleza;

namespace Velleza
{
    public class Screenshot : UISprite
    {
        ScreenshotTexture _texture;
        public override void Draw()
        {
            if (_texture == null)
            {
                _texture = new ScreenshotTexture();
                if (!Stage2D.I._screenshotStack.Contains(this))
                    Stage2D.I._screenshotStack.Add(this);
            }
            var matrix = Render2D.getModelMatrix();
            // The identity matrix makes the quad cover the device screen wherever this sprite
            // sits; the previous matrix is restored afterward.
            Render2D.setModelMatrix(Matrix2D.IDENTITY);
            Render2D.beginQuad(_texture, this.Color, 1, 0);
            Render2D.drawTexture(0, 0, Device.screenWidth, Device.screenHeight, 0, 1, 1, 1, 1, 0, 0, 0);
            Render2D.setModelMatrix(matrix);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_texture != null)
            {
                _texture.dispose();
                _texture = null;
            }
            Stage2D.I._screenshotStack.Remove(this);
        }
    }
}
