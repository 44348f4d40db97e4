using System;

namespace LevelEngine
{
    /// <summary>
    /// Returns a new array and only reads Values. Indexing is [x, y], with Width as the first
    /// dimension.
    /// </summary>
    public class BoxBlur
    {
        /// <summary>
        /// Applies a boxblur
        /// </summary>
        /// <param name="Values">Array to Blur</param>
        /// <param name="Width">Length of array</param>
        /// <param name="Height">Height of array</param>
        /// <param name="BoxWidth">Length of Blur Filter</param>
        /// <param name="BoxHeight">Width of Blur Filter</param>
        /// <returns>Blurred Array</returns>
        public static float[,] Blur(float[,] Values, int Width, int Height, int BoxWidth, int BoxHeight)
        {
            //make a new bitmap for the blurred image
            float[,] NewValues = new float[Width, Height];

            //loop through every pixel of the image
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    // Window offsets run from -(Box/2) to Box/2 − 1; BoxWidth 4 samples -2, -1, 0
                    // and 1. Cells outside the array are skipped and not counted, so edge cells
                    // average fewer values.
                    float val = 0;
                    int count = 0;

                    //average the pixels around in the defined range
                    for (int boxX = -(BoxWidth / 2); boxX < BoxWidth / 2; boxX++)
                    {
                        for (int boxY = -(BoxHeight / 2); boxY < BoxHeight / 2; boxY++)
                        {
                            //check pixel is inside the bitmap
                            if (x + boxX >= 0 && x + boxX < Width && y + boxY >= 0 && y + boxY < Height)
                            {
                                //add the individual pixel color to the average
                                val += Values[x + boxX, y + boxY];
                                count++;
                            }
                        }
                    }

                    //set the pixel in the blurred image to the average colour
                    NewValues[x, y] = val / count;
                }
            }

            return NewValues;
        }
    }
}
