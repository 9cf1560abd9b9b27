using System;
using System.Drawing;
/// <summary>Класс для масштабирования изображений</summary>
internal sealed class ImageScaler
{
    internal ImageScaler()
    {
    }
    static ScaleLevel scale = ScaleLevel.Original;
    /// <summary>Возвращает уровень масштабирования изображения</summary>
    internal static ScaleLevel GetScale()
    {
        return scale;
    }
    /// <summary>Устанавливает уровень масштабирования изображения</summary>
    static void SetScale(ScaleLevel level)
    {
        if (scale != level)
            scale = level;
    }
    /// <summary>Возвращает коэффициент масштабирования
    /// в зависимости от выбранного уровня увеличения или уменьшения изображения</summary>
    static float GetScaleFactor()
    {
        // The level's underlying integer plus one, in quarter steps: 0 gives 0.25, 3 gives 1.0, 7
        // gives 2.0.
        return ((int)scale + 1) * 0.25f;
    }
    /// <summary>Возвращает масштабированное изображение</summary>
    internal static Bitmap ScaleByLevel(Bitmap image, ScaleLevel level)
    {
        // Stores the level in the shared static field, so later GetScale calls return it.
        scale = level;
        int height = image.Height;
        int width = image.Width;    
        // The cast truncates, so a 0.25 factor on a 10-pixel height gives 2, not 2.5.
        int newHeight = (int)((GetScaleFactor()) * height);
        int newWidth = (int)((GetScaleFactor()) * width);
        // The box already has the image's proportions, so fitting mostly reapplies the same
        // factor.
        return FitWithinBox(image, newWidth, newHeight);
    }
    /// <summary>Вписывает выбранное изображение в прямоугольник с сохранением пропорций</summary>
    /// <param name="image">Упаковываемое изображение</param>
    /// <param name="boxWidth">Ограничительный прямоугольник (ширина)</param>
    /// <param name="boxHeight">Ограничительный прямоугольник (высота)</param>
    /// <returns>Вписанное изображение</returns>
    internal static Bitmap FitWithinBox(Bitmap image, int boxWidth, int boxHeight)
    {
        int maxWidth = boxWidth;
        int maxHeight = boxHeight;
        decimal width = image.Width;
        decimal height = image.Height;
        // The smaller ratio decides, so both sides fit inside the box; a zero-sized image makes
        // the decimal division throw.
        decimal ratio = Math.Min((decimal)maxWidth / width, (decimal)maxHeight / height);
        decimal newWidth = ratio * width;
        decimal newHeight = ratio * height;
        // Height comes before width here, matching the ResizeImage parameter order.
        return ResizeImage(image, (int)newHeight, (int)newWidth);
    }
    /// <summary>Изменяет размер изображения</summary>
    /// <param name="image">Исходное изображение</param>
    /// <param name="height">Новая высота</param>
    /// <param name="width">Новая ширина</param>
    /// <returns>Изображение нового размера</returns>
    static Bitmap ResizeImage(Bitmap image, int height, int width)
    {
        Bitmap result = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImage(image, new Rectangle(0, 0, width, height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
        // Only the drawing surface is released; the caller owns the returned bitmap.
        graphics.Dispose();
        graphics = null;
        return result;
    }
}
