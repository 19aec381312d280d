namespace TorreVik.Eulear.Utilities
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;

   /// <summary>
   /// Concrete keyed collection.
   /// </summary>
   /// <typeparam name="TKey">Item key.</typeparam>
   /// <typeparam name="TItem">Item type.</typeparam>
   [SuppressMessage("Microsoft.Maintainability", "CA1501", Justification="Only at limit because of modifications to TAudiogram")]
   public class ConcreteKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ConcreteKeyedCollection&lt;TKey, TItem&gt;"/> class.
      /// </summary>
      /// <param name="items">Collection of items to keyvalue pairs from.</param>
      /// <param name="keyGetter">Key getter function.</param>
      public ConcreteKeyedCollection(IEnumerable<TItem> items, Func<TItem, TKey> keyGetter)
      {
         // Must be set before AddRange, because adding an item calls GetKeyForItem.
         KeyGetter = keyGetter;

         // Each item is added through KeyedCollection, so items with equal keys cannot coexist.
         this.AddRange(items);
      }

      /// <summary>
      /// Gets key collection.
      /// </summary>
      public IEnumerable<TKey> Keys => this.Select(KeyGetter);

      private Func<TItem, TKey> KeyGetter { get; set; }

      /// <summary>
      /// Gets key for specified item.
      /// </summary>
      /// <param name="item">Item for which to return key.</param>
      /// <returns>Key.</returns>
      protected override TKey GetKeyForItem(TItem item)
      {
         return KeyGetter(item);
      }
   }
}
