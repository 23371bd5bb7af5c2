/*
 * Names the codes of the TGA image format: file variant, image and color-map type bytes,
 * first-pixel corner, transfer orders and RLE packet kinds.
 */
using System.Windows;

namespace Paloma
{
    public enum TGAFormat
    {
        UNKNOWN = 0x00,
        ORIGINAL_TGA = 100,
        NEW_TGA = 200,
    }

    /// <summary>
    /// Byte-backed so a header byte casts straight in; each run-length type is its uncompressed
    /// type plus 8, for example 0x02 becomes 0x0A.
    /// </summary>
    public enum ImageType: byte
    {
        NO_IMAGE_DATA = 0x00,
        UNCOMPRESSED_COLOR_MAPPED = 0x01,
        UNCOMPRESSED_TRUE_COLOR = 0x02,
        UNCOMPRESSED_BLACK_AND_WHITE = 0x03,
        RUN_LENGTH_ENCODED_COLOR_MAPPED = 0x09,
        RUN_LENGTH_ENCODED_TRUE_COLOR = 0x0A,
        RUN_LENGTH_ENCODED_BLACK_AND_WHITE = 0x0B,
    }

    public enum ColorMapType: byte
    {
        NO_COLOR_MAP = 0x00,
        COLOR_MAP_INCLUDED = 0x01,
    }

    public enum FirstPixelDestination
    {
        UNKNOWN = 0x00,
        TOP_LEFT = 0x01,
        TOP_RIGHT = 0x02,
        BOTTOM_LEFT = 0x03,
        BOTTOM_RIGHT = 0x04,
    }

    public enum HorizontalTransferOrder
    {
        /// <summary>
        /// UNKNOWN is -1 because 0 is already a real direction.
        /// </summary>
        UNKNOWN = -0x01,
        RIGHT = 0x00,
        LEFT = 0x01,
    }

    public enum VerticalTransferOrder
    {
        UNKNOWN = -0x01,
        BOTTOM = 0x00,
        TOP = 0x01,
    }

    public enum RLEPacketType
    {
        RAW = 0x00,
        RUN_LENGTH = 0x01,
    }
}
