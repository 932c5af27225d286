/*
 * Plain data for one banner entry: an image name and an action handed to its slide.
 */
using System;

public  class NewsData
{
    public string Image;
    public Action Action;
}
