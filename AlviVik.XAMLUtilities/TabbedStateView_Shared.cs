using System.Windows;

namespace AlviVik.XAMLUtilities
{
}
