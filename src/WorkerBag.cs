using UnityEngine;
using System.Collections.Generic;


namespace game
{
    /// <summary>
    /// Класс сумки, которая является у рабочего - чтобы добавить ресу в сумку
    /// </summary>
    public class WorkerBag
    {
        public CResource resource; //Ресурсы
        public List<CObjectCount> income_object; //Дополнительные объекты, которые сейчас добывает сумка

        public WorkerBag()
        {
			
        }
		
        public bool isEmpty()
        {
            // Empty only when both are null; an income with an empty object list still counts as
            // full.
            return resource == null && income_object == null;
        }
		
		public void setEmpty(){
			resource = null;
            income_object = null;
		}
    };
}
