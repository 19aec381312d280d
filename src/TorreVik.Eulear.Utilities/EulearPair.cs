namespace TorreVik.Eulear.Utilities
{
   using System.Diagnostics.CodeAnalysis;

   /// <summary>
   /// Eulear pair class.
   /// </summary>
   /// <typeparam name="T1">Type of first item.</typeparam>
   /// <typeparam name="T2">Type of second item.</typeparam>
   [SuppressMessage("Microsoft.Naming", "CA1720", Justification = "Typenames T1 & T2 needed for sensible syntax")]
   [SuppressMessage("Microsoft.Naming", "CA1715", Justification = "No dissenting opinion yet")]
   public class EulearPair<T1, T2>
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="EulearPair&lt;T1, T2&gt;"/> class.
      /// </summary>
      /// <param name="item1">First item.</param>
      /// <param name="item2">Second item value.</param>
      public EulearPair(T1 item1, T2 item2)
      {
         Item1 = item1;
         Item2 = item2;
      }

      /// <summary>
      /// Gets first item.
      /// </summary>
      public T1 Item1 { get; private set; }

      /// <summary>
      /// Gets second item.
      /// </summary>
      public T2 Item2 { get; private set; }
   }
}
