/*
 * Plain data holders with no behaviour, one shape per learning category. Each has an Id and a
 * Title, plus one or two sound strings, and some add an image or colour string. Newtonsoft.Json is
 * imported, and it can fill these public settable properties from JSON fields with matching names.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Newtonsoft.Json;
using Android.Gms.Ads;

namespace BabyLearn.Resources.Lib
{
    /// <summary>
    /// The fullest shape here, with two sounds and an image.
    /// </summary>
    public  class JsonAlphabit
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
        public string Sound2 { get; set; }
        public string Img { get; set; }
    }
    public class JsonNumber
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
    }
    /// <summary>
    /// Color holds the colour as a string, not a platform colour type.
    /// </summary>
    public class JsonColor
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
        public string Sound2 { get; set; }
        public string Color { get; set; }
    }
    public class JsonMonth
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
    }
    public class JsonWeek
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
        public string Sound2 { get; set; }
    }
    /// <summary>
    /// JsonShape and JsonSeason have the same fields but remain separate types.
    /// </summary>
    public class JsonShape
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
        public string Img { get; set; }
    }
    public class JsonSeason
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Sound1 { get; set; }
        public string Img { get; set; }
    }
  



    }
