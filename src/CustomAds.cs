/*
 * Keeps a saved rotation of promoted apps and swaps the image shown in a promo slot. Awake fills
 * appUrls with one package id per app. An app's position in that list is its number, and the
 * number also names its image. Start rebuilds AdsSequence, the rotation order, from PlayerPrefs,
 * and a static cursor walks that order through NextAdsIndex. When switchAds replaces a slot's app,
 * the replaced app moves to the back of the order and the whole order is saved again, so apps just
 * taken off a slot come up last, also after a restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomAds : MonoBehaviour
{
    /// <summary>
    /// Package ids in a fixed order. An app's index here is the number stored in AdsSequence and
    /// DisplayAdsIndex, and Count sets both the rotation's length and the number of saved
    /// positions.
    /// </summary>
    public List<string> appUrls = new List<string>();

    /// <summary>
    /// Maps a slot, keyed by its holder object's name parsed as an int, to the app number it shows
    /// now. switchAds reads the key before writing it, so the key must already be present or the
    /// lookup throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, int> DisplayAdsIndex = new Dictionary<int, int>();
    /// <summary>
    /// The rotation: the app numbers in showing order, where position i is persisted under
    /// "AdsIndex"+i.
    /// </summary>
    public List<int> AdsSequence = new List<int>();
    public  int adOffset = 8;
    /// <summary>
    /// Position in AdsSequence of the next app to hand out. It is static, so every instance shares
    /// it, and Start sets it back to 0.
    /// </summary>
    static int currentAdIndex = 0;
  /// <summary>
  /// DontDestroyOnLoad keeps this object and its lists alive across scene loads. The list has to be
  /// filled here, before Start, because updateAdsSequence sizes the rotation from appUrls.Count.
  /// </summary>
  void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        appUrls.Add("com.ixdatra.cars.paint.by.number.sandbox.coloring.pixel.art.number");
        appUrls.Add("com.ixdatra.anime.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.adult.glitter.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.paper.art.color.by.number.coloring.book");
        appUrls.Add("com.ixdatra.teddy.bear.color.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.cats.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.nature.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.unicorn.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.weapons.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.bride.groom.color.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.kitchen.paint.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.aqua.vehicles.paint.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.glitter.voxel.pixel.art.color.by.number.sandbox.number.coloring.book");
        appUrls.Add("com.ixdatra.dot.to.dot.poly.art");
        appUrls.Add("com.ixdatra.food.craft.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.stained.glass.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.word.glitter.puzzle.game");
        appUrls.Add("com.ixdatras.learn.to.draw.glitter.coloring.book.pages");
        appUrls.Add("com.ixdatra.futuritic.cars.color.by.number.adult.coloring.book.pages");
        appUrls.Add("com.ixdatra.aquatic.animals.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.adult.glitter.coloring.book.pages.mandala.flowers.animals");
        appUrls.Add("com.ixdatra.glitter.pixel.art.color.by.number.coloring.book");
        appUrls.Add("com.ixdatra.cities.color.by.number.adult.coloring.book.pages");
        appUrls.Add("com.ixdatra.emoji.color.by.number.adult.coloring.book.pages");
        appUrls.Add("com.ixdatra.threed.adult.glitter.color.by.number.coloring.book");
        appUrls.Add("com.ixdatra.glitter.makeup.sparkle.saloon.girls.fashion.game");
        appUrls.Add("com.ixdatra.flags.color.by.number.adult.coloring.book.pages");
        appUrls.Add("com.ixdatra.football.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.paint.by.number.adult.coloring.book.pages");
        appUrls.Add("com.ixdatra.poly.art.sandbox.number.coloring.book.color.by.number.pixel.art");
        appUrls.Add("com.ixdatra.poly.art.glitter.number.coloring.book.color.by.number.pixel.art");
        appUrls.Add("com.ixdatra.adult.color.by.number.coloring.bool.sandbox");
        appUrls.Add("com.ixdatra.motor.bikes.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.hairs.glitter.color.by.number.girls.fashion.coloring.book");
        appUrls.Add("com.ixdatra.fairy.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.ships.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.sports.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.dolphins.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.dolls.color.by.number.girls.coloring.book");
        appUrls.Add("com.ixdatra.dolls.glitter.color.by.number.girls.coloring.book");
        appUrls.Add("com.ixdatra.planes.color.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.trains.color.by.number.coloring.book.pages");
        appUrls.Add("com.ixdatra.fairy.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.hair.color.by.number.adult.coloring.book");
        appUrls.Add("com.ixdatra.tattoo.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.halloween.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.dogs.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.japenese.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.korean.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.numbers.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.cats.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.easter.eggs.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fidget.spinner.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fashion.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.animals.glitter.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.flowers.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.alphabets.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.tattoo.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.nails.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.girls.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.butterfly.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.mermaid.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.christmas.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.beauty.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.cars.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.princess.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.manadala.glitter.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.greeitng.cards.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.owl.glitter.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.diamond.art.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.alphabets.poly.art.color.by.number.pixel.art");
        appUrls.Add("com.ixdatra.animals.poly.art.color.by.number.pixel.art");
        appUrls.Add("com.ixdatra.japanese.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.korean.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.dragons.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.paint.by.number.color.pixel.art.number");
        appUrls.Add("com.ixdatra.adult.crayon.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.texture.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.oil.paint.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.adult.watercolor.color.by.number.paint.coloring.book.pages");
        appUrls.Add("com.ixdatra.dress.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.dinasour.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.horse.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.nail.art.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.vehicles.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.beauty.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.alphabet.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.mermaid.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.animals.paint.by.number.sandbox.coloring.pixel.art.number");
        appUrls.Add("com.ixdatra.mandala.paint.by.number.sandbox.coloring.pixel.art.number");
        appUrls.Add("com.ixdatra.princess.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.girls.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fashion.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.flower.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fidget.spinner.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.butterfly.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.halloween.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.christmas.paint.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.greeitng.cards.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.owl.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fruits.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.fairy.color.by.number.sandbox.coloring.adult.coloring.book");
        appUrls.Add("com.ixdatra.doodle.color.by.number.sandbox.coloring.adult.coloring.book");

        Debug.Log(appUrls.Count + " Apps");
    }

    /// <summary>
    /// Runs after Awake has filled appUrls. It resets the shared cursor so the walk starts at the
    /// front of the saved order, then loads that order.
    /// </summary>
    void Start()
    {   currentAdIndex = 0;
        updateAdsSequence();
    }
    /// <summary>
    /// Reads position i back from "AdsIndex"+i and falls back to i when the key is absent, so a
    /// first run yields the order [0, 1, 2, ...]. Clear comes first so a second call replaces the
    /// list instead of appending another copy.
    /// </summary>
    void updateAdsSequence()
    {
        AdsSequence.Clear();

        for (int i = 0; i < appUrls.Count; i++)
        {
            AdsSequence.Add(PlayerPrefs.GetInt("AdsIndex" + i, i));
        }
    }
  
    /// <summary>
    /// Replaces the app shown in one slot. Trace with order [0,1,2,3,4], cursor 3 and the holder
    /// showing 1: oldIndex is 1, the move gives [0,2,3,4,1], the cursor drops to 2, and
    /// NextAdsIndex returns 3, the same app the cursor pointed at before. int.Parse throws
    /// FormatException if the holder's name is not a number.
    /// </summary>
    public  void switchAds(GameObject Holder)
    {
        // The old app's place is taken before the move: when it sat before the cursor, the move
        // shifts the apps after it left by one, so the cursor steps back with them.
        int oldIndex = AdsSequence.IndexOf(DisplayAdsIndex[int.Parse(Holder.name)]);
        swapAdsValues(DisplayAdsIndex[int.Parse(Holder.name)]);
        if (oldIndex < currentAdIndex)
        {
            currentAdIndex -= 1;
        }
        int newImage= NextAdsIndex();
        DisplayAdsIndex[int.Parse(Holder.name)] = newImage;
      
        // The image is loaded by app number from Resources, e.g. app 12 loads "Promotion/12Ad".
        Holder.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Promotion/" + newImage + "Ad");

    }
    /// <summary>
    /// Returns the app at the cursor, then advances the cursor and wraps it to 0 at appUrls.Count.
    /// With 5 apps and the cursor at 4, it returns AdsSequence[4] and the cursor becomes 0. It
    /// relies on AdsSequence holding appUrls.Count entries, as updateAdsSequence builds it. Before
    /// Start the list is empty and indexing throws.
    /// </summary>
    public int NextAdsIndex()
    {
       
        int x = AdsSequence[currentAdIndex];
        currentAdIndex++;
        if (currentAdIndex >= appUrls.Count)
        {
            currentAdIndex = 0;
        }
        return x;
    }

    /// <summary>
    /// Moves one app number from wherever it sits to the back of the rotation and saves the new
    /// order. The list keeps its length, so each position after the removed one shifts down by one.
    /// The number must be in AdsSequence, otherwise IndexOf gives -1 and RemoveAt throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    void swapAdsValues(int old_Ad_Id)
    {
      
        AdsSequence.RemoveAt(AdsSequence.IndexOf(old_Ad_Id));
        AdsSequence.Add(old_Ad_Id);
        setSequenceOfAds() ;
       
    }
    /// <summary>
    /// Writes every position, not only the ones that moved, so the keys "AdsIndex0" up to
    /// "AdsIndex{Count-1}" match the in-memory order that updateAdsSequence reads back on the next
    /// start.
    /// </summary>
    void setSequenceOfAds()
    {
        for (int i = 0; i <appUrls.Count; i++)
        {
            PlayerPrefs.SetInt("AdsIndex" + i, AdsSequence[i]);
        }
    }
    

 
}
