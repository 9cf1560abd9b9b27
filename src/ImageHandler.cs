/// <summary>
/// Delegate type for handlers receiving a sender and an ImageEventArgs.
/// </summary>
public delegate void ImageHandler(object sender, ImageEventArgs e);
