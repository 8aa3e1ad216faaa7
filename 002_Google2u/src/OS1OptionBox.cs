/*
 * Holds a list of named values, tracks the selected index and shows the selected option's name on
 * an optional text mesh. The selection can be set by index, by stepping forward or back with
 * wraparound, or by matching a value.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS1OptionBox<T> {

	public SuperTextMesh textOptions;

	List<OS1Option<T>> options = new List<OS1Option<T>>();
	int _selectedOptionIndex;

	public void SetupOptionBox(List<OS1Option<T>> newOptions, int selected){
		options = newOptions;
		Refresh(selected);
	}

	public void SetupOptionBox(List<OS1Option<T>> newOptions, T startingValue){
		options = newOptions;
		SetSelectedOption(startingValue);
	}

	public void Refresh(int selected){
		// Indices past the end fall back to 0. Negative values are not corrected here.
		if(selected>= options.Count){
			selected = 0;
		}

		_selectedOptionIndex = selected;
		if(textOptions!=null)
			textOptions.GetLocComponent().SetNewText(options[selected].nameValue);
	}

	public T GetSelectedOption(){
		return options[_selectedOptionIndex].value;
	}

	public void SetSelectedOption(bool increment){
		if(increment)
			_selectedOptionIndex++;
		else
			_selectedOptionIndex--;
		SetSelectedOption(_selectedOptionIndex);
	}

	public void SetSelectedOption(int selected){
		_selectedOptionIndex = selected;
		// Out-of-range indices wrap around. With 3 options, 3 becomes 0 and -1 becomes 2.
		if(_selectedOptionIndex>=options.Count){
			_selectedOptionIndex = 0;
		}else if(_selectedOptionIndex<0){
			_selectedOptionIndex = options.Count-1;
		}
		Refresh(_selectedOptionIndex);
	}

	public void SetSelectedOption(T option){
		for(int i = 0; i<options.Count; i++){
			// Uses Equals and stops at the first match. With no match, the selection stays
			// unchanged and a warning is logged.
			if(options[i].value.Equals(option)){
				Refresh(i);
				return;
			}	
		}   
		Debug.LogWarning("Could not find option "+option.ToString());
	}

	public List<OS1Option<T>> GetOptions(){
		return options;
	}

}

[System.Serializable]
public class OS1Option<T> : OS1Option {

	public T value;

	public System.Type Type{
		get{return typeof(T);}
	}
}

public class OS1Option {
	public string nameValue;
}
