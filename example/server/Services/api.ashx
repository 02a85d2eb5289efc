{"result": {"value": "0", "message": "ok"}}
