// Stands in for EZ GUI's EZInputDelegate (bought package): told of each pointer event on a control.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
