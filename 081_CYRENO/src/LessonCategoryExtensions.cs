/*
 * Works out which categories a lesson counts toward from its concrete lesson type, building a new
 * list on each call.
 */
using System.Collections.Generic;

public static class LessonCategoryExtensions
{
    public static List<LessonCategory> GetCategories(this LessonData lesson)
    {
        List<LessonCategory> categories = new List<LessonCategory>();

        // Word lessons are always Vocabulary and add Grammar only when flagged, so their list
        // never contains Other.
        if(lesson is WordLessonData wordLesson)
        {
            categories.Add(LessonCategory.Vocabulary);

            if (wordLesson.HasGrammar)
            {
                categories.Add(LessonCategory.Grammar);
            }

            return categories;
        }

        if (lesson is ConjugationLessonData)
            return new List<LessonCategory>() { LessonCategory.Conjugation };

        // A lesson that is neither a word nor a conjugation lesson is always Other. Only a
        // single-topic lesson marked as grammar also gets Grammar, giving [Other, Grammar].
        categories.Add(LessonCategory.Other);
        
        if(lesson is SingleTopicLessonData singleTopic && singleTopic.IsGrammar)
        {
            categories.Add(LessonCategory.Grammar);
        }

        return categories;
    }
}
