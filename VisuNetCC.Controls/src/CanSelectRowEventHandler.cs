/*
 * Declares the handler signature that receives a sender and CanSelectRowEventArgs.
 */
namespace VisuNetCC.Controls;

public delegate void CanSelectRowEventHandler(object sender, CanSelectRowEventArgs e);
