/*
 * Maps file extensions to MIME type strings through Description attributes, so an extension name
 * such as png can be turned into image/png by reading the attribute of the matching member.
 */
using System;
using System.ComponentModel;

namespace Rendara.Utils
{
    /// <summary>
    /// Enum de tipos de extensiones
    /// </summary>
    public enum MimeTypesEnum
    {
        [Description("application/octet-stream")] bin = 0,
        [Description("image/bmp")] bmp = 1,
        [Description("application/msword")] doc = 2,
        [Description("image/gif")] gif = 3,
        [Description("text/html")] html = 4,
        [Description("image/jpeg")] jpeg = 5,
        /// <summary>
        /// jpeg and jpg share one MIME string, as do tif and tiff, so a lookup by description
        /// cannot tell the members of each pair apart.
        /// </summary>
        [Description("image/jpeg")] jpg = 6,
        [Description("application/pdf")] pdf = 7,
        [Description("image/png")] png = 8,
        [Description("application/vnd.ms-powerpoint")] ppt = 9,
        [Description("image/tiff")] tif = 10,
        [Description("image/tiff")] tiff = 11,
        [Description("text/plain")] txt = 12,
        [Description("application/vnd.ms-excel")] xls = 13,
        [Description("application/xml")] xml = 14,
        [Description("application/zip")] zip = 15
    }
}
