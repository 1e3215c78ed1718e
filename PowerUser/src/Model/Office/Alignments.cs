/*
 * Host-neutral text alignment and overflow choices that OfficeShape turns into Office values.
 */
namespace PowerUser.Model.Office
{
    public enum HorizontalAlignment { Left, Center, Right }

    public enum VerticalAlignment { Top, Middle, Bottom }

    public enum VerticalOverflow { Overflow, Clip }
}
